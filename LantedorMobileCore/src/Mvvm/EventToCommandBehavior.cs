/*
 * Hooks a named event of the attached element through reflection and forwards each raise to a
 * bound ICommand. OnAttachedTo looks up the event on the element's runtime type and builds a
 * delegate of its exact handler type over the private OnEventRaised. OnDetachingFrom removes that
 * same delegate. At each raise the parameter is chosen in a fixed order, and the command runs only
 * when CanExecute accepts it.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lantedor.Mobile.Core.Mvvm
{
    /// <summary>
    /// Runs Command when the element raises the event named by EventName. The parameter is
    /// CommandParameter, else the event arguments passed through EventArgsConverter, else the
    /// value at EventArgsParameterPath in the event arguments, else the event arguments themselves.
    /// </summary>
    public class EventToCommandBehavior : BehaviorBase<VisualElement>
    {
        public static readonly BindableProperty EventNameProperty = BindableProperty.Create(nameof(EventName), typeof(string), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsConverterProperty = BindableProperty.Create(nameof(EventArgsConverter), typeof(IValueConverter), typeof(EventToCommandBehavior));
        public static readonly BindableProperty EventArgsParameterPathProperty = BindableProperty.Create(nameof(EventArgsParameterPath), typeof(string), typeof(EventToCommandBehavior));

        /// <summary>
        /// These fields are kept from attach to detach so the exact delegate that was added can be
        /// removed. An instance therefore tracks one element at a time.
        /// </summary>
        EventInfo _eventInfo;
        Delegate _handler;

        public string EventName
        {
            get => (string)GetValue(EventNameProperty);
            set => SetValue(EventNameProperty, value);
        }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        public IValueConverter EventArgsConverter
        {
            get => (IValueConverter)GetValue(EventArgsConverterProperty);
            set => SetValue(EventArgsConverterProperty, value);
        }

        /// <summary>
        /// Dotted path of the property of the event arguments passed as the parameter.
        /// </summary>
        public string EventArgsParameterPath
        {
            get => (string)GetValue(EventArgsParameterPathProperty);
            set => SetValue(EventArgsParameterPathProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            // EventName is read only at attach time, so changing it later does not rehook the
            // element. An unknown name throws ArgumentException during attachment.
            _eventInfo = bindable.GetType().GetRuntimeEvent(EventName)
                ?? throw new ArgumentException($"{bindable.GetType().Name} has no event {EventName}");
            var method = typeof(EventToCommandBehavior).GetTypeInfo().GetDeclaredMethod(nameof(OnEventRaised));
            // This works for handler types such as EventHandler<TextChangedEventArgs> because
            // OnEventRaised takes EventArgs, which delegate parameter contravariance accepts.
            _handler = method.CreateDelegate(_eventInfo.EventHandlerType, this);
            _eventInfo.AddEventHandler(bindable, _handler);
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            _eventInfo?.RemoveEventHandler(bindable, _handler);
            _eventInfo = null;
            _handler = null;
            base.OnDetachingFrom(bindable);
        }

        void OnEventRaised(object sender, EventArgs eventArgs)
        {
            var command = Command;
            if (command == null)
                return;

            // CommandParameter wins when it is set. Otherwise the converter's output is used, with
            // a null converter parameter and culture.
            var parameter = CommandParameter
                ?? (EventArgsConverter != null ? EventArgsConverter.Convert(eventArgs, typeof(object), null, null) : null);
            // A converter that returns null leaves the parameter null, and the path is not
            // applied. Example: with no converter, a TextChanged event and the path NewTextValue,
            // the parameter becomes the new text.
            if (parameter == null && EventArgsConverter == null)
            {
                parameter = eventArgs;
                if (!string.IsNullOrEmpty(EventArgsParameterPath))
                    foreach (var name in EventArgsParameterPath.Split('.'))
                        parameter = parameter?.GetType().GetRuntimeProperty(name)?.GetValue(parameter);
            }

            if (command.CanExecute(parameter))
                command.Execute(parameter);
        }
    }
}
