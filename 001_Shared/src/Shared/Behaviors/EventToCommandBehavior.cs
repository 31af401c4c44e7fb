/*
 * Turns an event of a view, found by name through reflection, into a command call. On attach it
 * copies the view's binding context and follows its changes, so a Command binding on the behavior
 * resolves against the view's data. It also builds a handler from onEvent and hooks it to the
 * event. On detach both the handler and the context tracking are unhooked.
 */
using System;
using System.Reflection;
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Behaviors
{
    /// <summary>
    /// Runs Command when the view raises the event named EventName, with the event arguments
    /// passed through Converter. It follows the view's binding context.
    /// </summary>
    public class EventToCommandBehavior : Behavior<View>
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(EventToCommandBehavior));

        private View view;
        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName { get; set; }
        public IValueConverter Converter { get; set; }

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        protected override void OnAttachedTo(View bindable)
        {
            base.OnAttachedTo(bindable);
            view = bindable;
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += onBindingContextChanged;

            // EventName must name an event of the view's runtime type and be set before the
            // behavior is attached, since the next line uses the found event's handler type.
            eventInfo = bindable.GetType().GetRuntimeEvent(EventName);
            // onEvent is bound to this instance as the event's own delegate type, so it fits any
            // event whose arguments derive from EventArgs.
            handler = GetType().GetTypeInfo().GetDeclaredMethod(nameof(onEvent)).CreateDelegate(eventInfo.EventHandlerType, this);
            eventInfo.AddEventHandler(bindable, handler);
        }

        protected override void OnDetachingFrom(View bindable)
        {
            // The handler must come off the same view it was added to, or the view keeps holding
            // this behavior through the delegate.
            eventInfo.RemoveEventHandler(bindable, handler);
            bindable.BindingContextChanged -= onBindingContextChanged;
            view = null;
            base.OnDetachingFrom(bindable);
        }

        private void onBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = view.BindingContext;
        }

        private void onEvent(object sender, EventArgs e)
        {
            // With no Converter the raw event arguments become the command parameter; otherwise
            // the converter's result does.
            var parameter = Converter == null ? e : Converter.Convert(e, typeof(object), null, null);
            if (Command != null && Command.CanExecute(parameter))
                Command.Execute(parameter);
        }
    }
}
