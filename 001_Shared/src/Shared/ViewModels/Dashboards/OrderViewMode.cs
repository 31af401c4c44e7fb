/*
 * Names the dashboard order view modes; NONE, value zero, is the default.
 */
namespace Shared.ViewModels.Dashboards
{
    public enum OrderViewMode
    {
        NONE,
        VIEW_OPEN,
        VIEW_ALL,
        SELECT,
        SEND,
        POST,
        FAIL
    }
}
