/*
 * Exposes the ordered array of view models, lookup by integer id, and an event raised when the
 * queue changes.
 */
using ObdeVex.Kiosk.Model;
using ObdeVex.Kiosk.Model.Services;
using ObdeVex.I18nResources.Properties;
using Prism.Events;
using System;
using ObdeVex.Common.Tools;

namespace ObdeVex.Modules.Kiosk.Services
{
    public interface IViewsProcessingService
    {
        ViewModels.BaseViewModel[] ViewsQueue { get; set; }
        ViewModels.BaseViewModel GetView(int id);
        event EventHandler ViewsQueueChanged;
    }
}
