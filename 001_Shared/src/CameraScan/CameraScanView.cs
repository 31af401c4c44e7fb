/*
 * A Xamarin.Forms view that sends scan commands (start, stop, scan position) out through public
 * delegate fields, and takes reports back in through its Report methods, which it relays through
 * other delegates. Decoded results are filtered before OnDecodeResult fires. A result must meet a
 * minimum length, repeat the same value a set number of times in a row, and not repeat the last
 * delivered value and format within a time window. The limits come from a ScanConfiguration built
 * lazily from Order, so Order should be set before the first result arrives.
 */
using Shared.Ordering.Headers;
using Shared.Setup.Config;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace CameraScan
{
    public class CameraScanView : View
    {
        public delegate void OnPositionRequestedHandler(double positionNormalized);
        public delegate void OnStartRequestedHandler();
        public delegate void OnStopRequestedHandler();
        public delegate void OnDecodeHandler();
        public delegate void OnDecodeResultHandler(ScanResult result);
        public delegate void OnImageDataReceivedHandler(byte[] bytes);

        /// <summary>
        /// Read only the first time Configuration is accessed; changing it afterwards does not
        /// reload the configuration.
        /// </summary>
        public Order Order;

        public CameraScanView.OnDecodeResultHandler OnDecodeResult;
        public CameraScanView.OnImageDataReceivedHandler OnImageDataReceived;
        public CameraScanView.OnPositionRequestedHandler OnPositionRequest;
        public CameraScanView.OnStartRequestedHandler OnStartRequested;
        public CameraScanView.OnStopRequestedHandler OnStopRequested;
        public CameraScanView.OnDecodeHandler OnDecode;

        private ScanConfiguration configuration;
        /// <summary>
        /// Built once from Order on first access and cached for the life of the view.
        /// </summary>
        public ScanConfiguration Configuration
        {
            get
            {
                if (configuration == null)
                {
                    configuration = ScanConfiguration.Get(Order);
                }
                return configuration;
            }
        }

        /// <summary>
        /// Bindable so the camera choice can be data-bound; it defaults to the rear camera.
        /// </summary>
        public static readonly BindableProperty CameraProperty =
            BindableProperty.Create("Camera", typeof(CameraOptions), typeof(CameraScanView), CameraOptions.Rear);

        public CameraOptions Camera
        {
            get { return (CameraOptions)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        /// <summary>
        /// Holds the current run of consecutive results that share one Value; it is cleared
        /// whenever a different value arrives.
        /// </summary>
        private List<ScanResult> redundancyCheckSequence = new List<ScanResult>();


        /// <summary>
        /// The last result handed to OnDecodeResult, used to reject repeats; it is reset by Start.
        /// </summary>
        private ScanResult previous;

        public void SetScanPosition(double positionNormalized)
        {
            OnPositionRequest?.Invoke(positionNormalized);
        }

        public void Start()
        {
            // Clearing this lets the same code be delivered right after a restart instead of being
            // rejected as a duplicate.
            previous = null;
            OnStartRequested?.Invoke();
        }

        public async Task Stop()
        {
            OnStopRequested?.Invoke();
            // Adds a fixed 200 ms pause after the stop request before the returned task completes.
            await Task.Delay(200);
        }

        public void ReportDecode()
        {
            OnDecode?.Invoke();
        }

        public void ReportScanResults(ScanResult result)
        {
            if (result == null)
            {
                return;
            }

            // A null or empty Value skips the length check and carries on. With MinimumLength 4,
            // "123" is dropped.
            if (!string.IsNullOrEmpty(result.Value) && result.Value.Length < Configuration.MinimumLength)
            {
                return;
            }

            if (redundancyCheckSequence.Count == 0)
            {
                redundancyCheckSequence.Add(result);
            }
            else
            {
                // Only Value is compared here, not Format. With ReadRedundancy 3, reads A, A, B,
                // B, B reset the run at the first B, and the third B makes the count 3.
                if (result.Value != redundancyCheckSequence.Last().Value)
                {
                    redundancyCheckSequence.Clear();
                }

                redundancyCheckSequence.Add(result);
            }

            var sendResult = false;

            // The run is not cleared after sending, so every later identical read also meets the
            // count; the duplicate check below is what stops those repeats.
            if (redundancyCheckSequence.Count >= Configuration.ReadRedundancy)
            {
                sendResult = true;
            }

            if (sendResult)
            {
                if (previous != null && previous.Value == result.Value && previous.Format == result.Format)
                {
                    // Timestamp is that of the last delivered result. With
                    // DuplicateRejectionMillis 1000, the same value and format 400 ms later is
                    // dropped, and 1200 ms later it is delivered again.
                    if (DateTime.Now.Subtract(previous.Timestamp).TotalMilliseconds <
                            Configuration.DuplicateRejectionMillis)
                    {
                        return;
                    }
                }

                // Set before the handler runs, so the handler already sees this result as the
                // latest delivered one.
                previous = result;

                OnDecodeResult?.Invoke(result);
            }
        }

        public void ReportImageCaptured(byte[] bytes)
        {
            OnImageDataReceived?.Invoke(bytes);
        }
    }
}
