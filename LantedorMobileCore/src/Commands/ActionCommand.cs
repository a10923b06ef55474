/*
 * Builds Prism delegate commands whose Execute and CanExecute both go through one ActionRunner per
 * command. The runner can drop a call, either because the action is already running or because a
 * debounced call came within the interval. Otherwise it hides the keyboard through the container's
 * IKeyboardService, marks itself running so CanExecute turns false, runs the action and clears the
 * mark afterwards. Each command hands RaiseCanExecuteChanged to its runner, so bound views query
 * CanExecute again whenever the running flag flips. The typed form does the same, wrapping the
 * parameter into a parameterless action for the runner.
 */
using System;
using System.Linq.Expressions;
using Lantedor.Mobile.Core.Container;
using Lantedor.Mobile.Core.Services;
using Prism.Commands;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Commands
{
    /// <summary>
    /// Command of the view models. By default it hides the keyboard before running and cannot run
    /// again while its action runs; IsDebounced drops runs closer than DebouncerIntervalInMS to the
    /// last one.
    /// </summary>
    public class ActionCommand : DelegateCommand
    {
        /// <summary>
        /// The same runner is captured by the base delegates built in the private constructor, so
        /// the property setters below change the state those delegates read.
        /// </summary>
        private readonly ActionRunner _runner;

        /// <summary>
        /// With disableOnAction true and enableOnEnd false the command runs at most once, because
        /// its running flag is never cleared. With disableOnAction false, a second call can start
        /// while the first is still running.
        /// </summary>
        public ActionCommand(Action executeMethod, Func<bool> canExecuteMethod = null, bool disableOnAction = true, bool enableOnEnd = true)
            : this(new ActionRunner(disableOnAction, enableOnEnd), executeMethod, canExecuteMethod)
        {
        }

        /// <summary>
        /// The named form: useUiThread runs the action on the main thread, and executeOnEveryCall
        /// false drops a call that comes while the action still runs.
        /// </summary>
        public ActionCommand(Action executeMethod, string name, bool useUiThread = false, bool executeOnEveryCall = true)
            : this(new ActionRunner(!executeOnEveryCall, true), useUiThread ? () => Device.BeginInvokeOnMainThread(executeMethod) : executeMethod, null)
        {
        }

        /// <summary>
        /// A light command leaves the keyboard as it is.
        /// </summary>
        public ActionCommand(Action executeMethod, bool light)
            : this(executeMethod)
        {
            // ShouldHideKeyboard lives on the runner, which the chained constructor has already
            // built, so this setting applies to every later run.
            ShouldHideKeyboard = !light;
        }

        /// <summary>
        /// CanExecute asks runner.CanRun and Execute goes through runner.Run. Run checks the
        /// running flag again itself, so a caller that invokes Execute without first asking
        /// CanExecute is still held off.
        /// </summary>
        private ActionCommand(ActionRunner runner, Action executeMethod, Func<bool> canExecuteMethod)
            : base(() => runner.Run(executeMethod), () => runner.CanRun(canExecuteMethod))
        {
            _runner = runner;
            // This is the hook the runner calls before and after the action, so the view disables
            // the control while it runs and enables it again afterwards.
            _runner.CanRunChanged = RaiseCanExecuteChanged;
        }

        public bool ShouldHideKeyboard { get => _runner.ShouldHideKeyboard; set => _runner.ShouldHideKeyboard = value; }

        public bool IsDebounced { get => _runner.IsDebounced; set => _runner.IsDebounced = value; }

        public int DebouncerIntervalInMS { get => _runner.DebouncerIntervalInMS; set => _runner.DebouncerIntervalInMS = value; }

        /// <summary>
        /// The method is hidden with new only so that it returns ActionCommand for chaining. Called
        /// through a DelegateCommand reference, Prism's own version runs instead.
        /// </summary>
        public new ActionCommand ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            base.ObservesProperty(propertyExpression);
            return this;
        }

        /// <summary>
        /// The expression takes the place of the can-execute method and is evaluated again when a
        /// property it reads changes.
        /// </summary>
        public ActionCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            // The compiled delegate is stored on the runner, where CanRun prefers it over any
            // can-execute method given to the constructor.
            _runner.CanExecuteExpression = canExecuteExpression.Compile();
            // The expression's properties are registered for observation so that their changes
            // raise CanExecuteChanged. The can-execute delegate Prism holds is still the one built
            // in the constructor, and it reaches this expression through the runner.
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    /// <summary>
    /// Typed form of <see cref="ActionCommand"/>.
    /// </summary>
    public class ActionCommand<T> : DelegateCommand<T>, IActionCommand<T>
    {
        private readonly ActionRunner _runner;

        public ActionCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod = null, bool disableOnAction = true, bool enableOnEnd = true)
            : this(new ActionRunner(disableOnAction, enableOnEnd), executeMethod, canExecuteMethod)
        {
        }

        /// <summary>
        /// With useUiThread the action is only queued on the main thread, so Run returns at once.
        /// The running flag therefore clears before the queued action actually executes.
        /// </summary>
        public ActionCommand(Action<T> executeMethod, string name, bool useUiThread = false, bool executeOnEveryCall = true)
            : this(new ActionRunner(!executeOnEveryCall, true), useUiThread ? parameter => Device.BeginInvokeOnMainThread(() => executeMethod(parameter)) : executeMethod, null)
        {
        }

        /// <summary>
        /// When no can-execute method is given, null reaches CanRun, which then falls back to
        /// CanExecuteExpression or to true, the same as the untyped command.
        /// </summary>
        private ActionCommand(ActionRunner runner, Action<T> executeMethod, Func<T, bool> canExecuteMethod)
            : base(parameter => runner.Run(() => executeMethod(parameter)),
                   parameter => runner.CanRun(canExecuteMethod == null ? null : () => canExecuteMethod(parameter)))
        {
            _runner = runner;
            _runner.CanRunChanged = RaiseCanExecuteChanged;
        }

        public bool ShouldHideKeyboard { get => _runner.ShouldHideKeyboard; set => _runner.ShouldHideKeyboard = value; }

        public bool IsDebounced { get => _runner.IsDebounced; set => _runner.IsDebounced = value; }

        public int DebouncerIntervalInMS { get => _runner.DebouncerIntervalInMS; set => _runner.DebouncerIntervalInMS = value; }

        public new ActionCommand<T> ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            base.ObservesProperty(propertyExpression);
            return this;
        }

        public ActionCommand<T> ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            // The expression takes no parameter, so once it is set, the typed command's CanExecute
            // answer no longer depends on the command parameter.
            _runner.CanExecuteExpression = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    /// <summary>
    /// The running rules shared by both commands.
    /// </summary>
    internal sealed class ActionRunner
    {
        private readonly bool _disableOnAction;
        private readonly bool _enableOnEnd;
        private bool _isRunning;
        /// <summary>
        /// MinValue lets the first debounced call always pass, because the gap from it is far
        /// larger than any interval.
        /// </summary>
        private DateTime _lastRun = DateTime.MinValue;

        public ActionRunner(bool disableOnAction, bool enableOnEnd)
        {
            _disableOnAction = disableOnAction;
            _enableOnEnd = enableOnEnd;
        }

        public bool ShouldHideKeyboard { get; set; } = true;
        public bool IsDebounced { get; set; }
        /// <summary>
        /// This value is in milliseconds and is read only when IsDebounced is true.
        /// </summary>
        public int DebouncerIntervalInMS { get; set; } = 500;
        public Action CanRunChanged { get; set; }
        public Func<bool> CanExecuteExpression { get; set; }

        public bool CanRun(Func<bool> canExecuteMethod)
        {
            // Example: when not running and with no expression or method, the result is true.
            // While running, the result is false whatever the predicate says. When both an
            // expression and a method exist, the expression is used.
            return !_isRunning && ((CanExecuteExpression ?? canExecuteMethod)?.Invoke() ?? true);
        }

        public void Run(Action executeMethod)
        {
            if (_isRunning)
                return;

            if (IsDebounced)
            {
                var now = DateTime.UtcNow;
                // Example with the 500 ms default: calls at 0, 300 and 600 ms run, drop and run
                // (600 − 0 ≥ 500). Dropped calls leave _lastRun unchanged, so tapping every 300 ms
                // still gets a run through every 600 ms.
                if ((now - _lastRun).TotalMilliseconds < DebouncerIntervalInMS)
                    return;
                // The time is stamped before the action runs, so a slow or throwing action still
                // counts as the last run.
                _lastRun = now;
            }

            if (ShouldHideKeyboard)
                InstanceResolver<IKeyboardService>.Resolve()?.HideKeyboard();

            if (_disableOnAction)
            {
                _isRunning = true;
                // This is raised before the action so that bound views disable the control while
                // it runs.
                CanRunChanged?.Invoke();
            }

            try
            {
                // The action runs synchronously. If it starts async work and returns at its first
                // await, the command is enabled again before that work ends.
                executeMethod();
            }
            finally
            {
                // Without enableOnEnd a command disabled by its action stays disabled.
                if (_disableOnAction && _enableOnEnd)
                {
                    _isRunning = false;
                    CanRunChanged?.Invoke();
                }
            }
        }
    }
}
