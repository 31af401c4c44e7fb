using System.Threading.Tasks;

namespace Shared.ServiceInterfaces
{
    /// <summary>
    /// Platform service that sends printer commands to a paired Bluetooth printer.
    /// </summary>
    public interface IBluetooth
    {
        Task SendData(string printerName, string data, int delayMillis);
    }
}
