using System.Threading.Tasks;
using Shared.Ordering.Headers.Base;
using static Shared.Delegates.Delegates;

namespace Shared.Ordering.Senders
{
    /// <summary>
    /// Sends one header: Send is Prepare then Finish and gives the confirmation number, or "" when
    /// the header was not sent. Progress is reported through the delegates.
    /// </summary>
    public interface IHeaderSender
    {
        Header Header { get; }
        bool Cancelled { get; }
        bool Cancelling { get; }
        OnStatusTextChangedDelegate OnStatusTextChanged { get; set; }
        OnStatusChangedDelegate OnStatusChanged { get; set; }
        OnCounterChangedDelegate OnCounterChanged { get; set; }

        Task<string> Send();
        Task<bool> Prepare();
        Task<string> Finish();
        Task Cancel();
    }
}
