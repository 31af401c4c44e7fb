using System;

namespace CameraScan
{
    /// <summary>
    /// One read of the camera: the decoded value, its symbology and when it was read.
    /// </summary>
    public class ScanResult
    {
        public string Value { get; set; }
        public string Format { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.Now;
    }

    public enum CameraOptions
    {
        Rear,
        Front
    }
}
