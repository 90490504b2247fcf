/*
 * Event data carrying one integer Id, fixed at construction and read-only afterwards.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
   using System;

    public class ChangeViewRequestEventsArgs : EventArgs
    {
        public ChangeViewRequestEventsArgs(int id)
        {
            this.Id = id;
        }

        public int Id { get; }
    }
}
