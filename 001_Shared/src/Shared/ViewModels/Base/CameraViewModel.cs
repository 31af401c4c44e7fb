using CameraScan;
using Shared.Commands;
using Shared.Ordering.Headers;
using Xamarin.Forms;

namespace Shared.ViewModels.Base
{
    /// <summary>
    /// A screen with the camera: CameraCommand shows or hides its camera area, and the camera view
    /// made for that area starts and stops with it and hands its reads to Scanned.
    /// </summary>
    public abstract class CameraViewModel : BaseViewModel
    {
        private bool cameraScanVisible;
        private CameraScanView camera;

        protected CameraViewModel(INavigation navigation) : base(navigation)
        {
            CameraCommand = new TapCommand(() => CameraScanVisible = !CameraScanVisible);
        }

        public bool AllowCameraScanning => true;
        public bool CameraScanVisible
        {
            get
            {
                return cameraScanVisible;
            }
            set
            {
                if (cameraScanVisible == value)
                    return;
                cameraScanVisible = value;
                NotifyPropertyChanged();
                if (value)
                    camera?.Start();
                else
                    camera?.Stop();
            }
        }

        public TapCommand CameraCommand { get; set; }

        public abstract void Scanned(ScanResult result);

        public CameraScanView CameraView(Order order)
        {
            camera = new CameraScanView { Order = order, OnDecodeResult = Scanned };
            return camera;
        }
    }
}
