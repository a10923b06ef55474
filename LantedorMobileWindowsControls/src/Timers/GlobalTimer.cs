using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using Lantedor.Mobile.Core;

namespace Lantedor.Mobile.Windows.Controls.Timers
{
  /// <summary>
  /// Provides a single timer with multiple registrees.
  /// </summary>
  public static class GlobalTimer
  {
    private static readonly TimeSpan Interval = TimeSpan.FromSeconds(1);

    /// <summary>
    /// The timer starts when the class is first used and fires every second on a thread-pool
    /// thread, not the UI thread.
    /// </summary>
    private static readonly Timer _timer = new Timer(OnTimerTick, null, Interval, Interval);
    private static readonly List<Registree> _registrees = new List<Registree>();

    /// <summary>
    /// Invoked by the timer every specified frequency.
    /// </summary>
    public static void Register(Action callback, int frequency)
    {
      lock (_registrees)
      {
        _registrees.Add(new Registree(callback, frequency));
      }
    }

    /// <summary>
    /// Removes a specified registree. Callbacks are unregistered automatically when the target is garbage
    /// collected or dead.
    /// Dead registrees are cleaned up too.
    /// </summary>
    public static void Unregister(Action callback)
    {
      // Works on a copy taken under the lock, so the list can be changed while it is walked. Any
      // dead registrees are removed as well.
      Registree[] registrees;
      lock (_registrees)
      {
        registrees = _registrees.ToArray();
      }

      foreach (var registree in registrees)
      {
        if (registree.Equals(callback) || !registree.IsAlive)
        {
          lock (_registrees)
          {
            _registrees.Remove(registree);
          }
        }
      }
    }

    /// <summary>
    /// Every registree runs even when some throw; their errors are gathered and traced together
    /// once all have run.
    /// </summary>
    private static void OnTimerTick(object state)
    {
      Registree[] registrees;
      lock (_registrees)
      {
        registrees = _registrees.ToArray();
      }

      var exceptions = new List<Exception>();
      foreach (var registree in registrees)
      {
        try
        {
          // remove registree if it returned false (e.g. it's dead)
          if (!registree.Invoke())
          {
            lock (_registrees)
            {
              _registrees.Remove(registree);
            }
          }
        }
        catch (Exception e)
        {
          exceptions.Add(e);
        }
      }

      if (exceptions.Count > 0)
      {
        Xamarin.Forms.Application.Current.Trace("Errors occured while invoking GlobalTimer registree", new AggregateException(exceptions));
      }
    }

    /// <summary>
    /// Keeps only a weak reference to the callback target, so registering never keeps the target
    /// alive.
    /// </summary>
    private sealed class Registree
    {
      private readonly WeakReference _weakTarget;
      private readonly MethodInfo _methodInfo;
      private volatile int _increment;

      public bool IsAlive => _weakTarget.IsAlive;
      private int Frequency { get; }

      /// <summary>
      /// Creates a new registree for GlobalTimer with a weak reference to its target.
      /// </summary>
      /// <param name="callback">Callback for when timer ticks.</param>
      /// <param name="frequency">Frequency with which to call the callback.</param>
      public Registree(Action callback, int frequency)
      {
        // A static method has a null Target, so IsAlive is false and the entry is dropped at its
        // first due tick.
        _weakTarget = new WeakReference(callback.Target);
        _methodInfo = callback.Method;
        Frequency = frequency;
      }

      /// <summary>
      /// Tries to invoke the callback. Automatic invocation stops after the target is closed (weak reference).
      /// </summary>
      /// <returns>True if the registree is still alive, false otherwise</returns>
      public bool Invoke()
      {
        var isAlive = true;
        _increment++;

        // Example: with Frequency 3, the count goes 1, 2, 3, fires on 3 and starts again from 0.
        if (_increment % Frequency == 0)
        {
          _increment = 0;
          if (_weakTarget.IsAlive)
          {
            var target = _weakTarget.Target;
            if (target != null)
            {
              _methodInfo.Invoke(target, null);
            }
          }
          else
          {
            isAlive = false;
          }
        }

        return isAlive;
      }

      public bool Equals(Action callback)
      {
        var result = false;
        if (_weakTarget.IsAlive)
        {
          var target = _weakTarget.Target;
          if (target != null)
          {
            // Matches by target and method rather than by delegate instance, so a new delegate for
            // the same method still unregisters.
            result = target == callback.Target && _methodInfo == callback.Method;
          }
        }

        return result;
      }
    }
  }
}
