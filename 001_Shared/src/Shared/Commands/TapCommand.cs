/*
 * Wraps an action as an ICommand that drops repeated taps. Execute runs the action only when at
 * least tapThresholdMillis (500 by default) have passed since the last run, and it stamps the time
 * before running. canExecute is optional; without it CanExecute is always true.
 */
using System;
using System.Windows.Input;

namespace Shared.Commands
{
    /// <summary>
    /// A command that ignores taps coming within tapThresholdMillis of the last one it ran.
    /// </summary>
    public class TapCommand : ICommand
    {
        private Action<object> execute;
        private Func<bool> canExecute;
        private int tapThresholdMillis;
        /// <summary>
        /// MinValue makes the first tap always run, since the elapsed time is then far above any
        /// threshold.
        /// </summary>
        private DateTime lastExecuted = DateTime.MinValue;

        public event EventHandler CanExecuteChanged;

        public TapCommand(Action<object> execute, Func<bool> canExecute = null, int tapThresholdMillis = 500)
        {
            this.execute = execute;
            this.canExecute = canExecute;
            this.tapThresholdMillis = tapThresholdMillis;
        }

        public TapCommand(Action<object> execute, int tapThresholdMillis) : this(execute, null, tapThresholdMillis)
        {
        }

        /// <summary>
        /// A parameterless action is wrapped so the command parameter is ignored.
        /// </summary>
        public TapCommand(Action execute, Func<bool> canExecute = null, int tapThresholdMillis = 500) : this(obj => execute(), canExecute, tapThresholdMillis)
        {
        }

        public TapCommand(Action execute, int tapThresholdMillis) : this(execute, null, tapThresholdMillis)
        {
        }

        /// <summary>
        /// True while the last run is within the threshold.
        /// </summary>
        public bool HappenedRecently
        {
            get
            {
                // With the 500 ms default, a tap 300 ms after the last run is ignored and one 600
                // ms after it runs; an ignored tap does not restart the window.
                return DateTime.Now.Subtract(lastExecuted).TotalMilliseconds < tapThresholdMillis;
            }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute?.Invoke() ?? true;
        }

        public void Execute(object parameter)
        {
            if (HappenedRecently)
                return;

            // Stamped before the action, so the window counts from the start of this run, and a
            // repeat raised from inside the action is dropped too.
            lastExecuted = DateTime.Now;
            execute(parameter);
        }
    }
}
