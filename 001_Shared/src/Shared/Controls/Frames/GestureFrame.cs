/*
 * Frame that turns gestures into commands. The constructor attaches a tap recognizer and a
 * right-swipe recognizer, and both route through run. run passes the frame's BindingContext, so a
 * frame inside an item template hands its item to the command. Each command is read when its
 * gesture fires, so it can be bound or replaced after construction.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace Shared.Controls.Frames
{
    /// <summary>
    /// A frame that runs TapCommand on a tap and SwipeRightCommand on a right swipe, with its
    /// binding context as the parameter. LongPressCommand is run by the platform's long press.
    /// </summary>
    public class GestureFrame : Frame
    {
        public static readonly BindableProperty TapCommandProperty = BindableProperty.Create(nameof(TapCommand), typeof(ICommand), typeof(GestureFrame));
        public static readonly BindableProperty LongPressCommandProperty = BindableProperty.Create(nameof(LongPressCommand), typeof(ICommand), typeof(GestureFrame));
        public static readonly BindableProperty SwipeRightCommandProperty = BindableProperty.Create(nameof(SwipeRightCommand), typeof(ICommand), typeof(GestureFrame));

        public GestureFrame()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => run(TapCommand);
            GestureRecognizers.Add(tap);

            // Only right swipes are recognized; swipes in other directions do nothing.
            var swipe = new SwipeGestureRecognizer { Direction = SwipeDirection.Right };
            swipe.Swiped += (sender, e) => run(SwipeRightCommand);
            GestureRecognizers.Add(swipe);
        }

        public ICommand TapCommand
        {
            get { return (ICommand)GetValue(TapCommandProperty); }
            set { SetValue(TapCommandProperty, value); }
        }

        public ICommand LongPressCommand
        {
            get { return (ICommand)GetValue(LongPressCommandProperty); }
            set { SetValue(LongPressCommandProperty, value); }
        }

        public ICommand SwipeRightCommand
        {
            get { return (ICommand)GetValue(SwipeRightCommandProperty); }
            set { SetValue(SwipeRightCommandProperty, value); }
        }

        private void run(ICommand command)
        {
            // A null command or a false CanExecute turns the gesture into a no-op. CanExecute
            // receives the same BindingContext that Execute will.
            if (command != null && command.CanExecute(BindingContext))
                command.Execute(BindingContext);
        }
    }
}
