/*
 * Placeholder type with no base class, members or sample state.
 */
namespace ObdeVex.Modules.Kiosk.DesignTimeViewModels
{
    public class DesignTimeImageViewModel
    {
        public DesignTimeImageViewModel()
        {
        }
    }
}
