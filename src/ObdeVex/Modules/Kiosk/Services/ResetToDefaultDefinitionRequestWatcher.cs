/*
 * Listens for the ResetToDefaultDefinitionRequested Prism event. When it fires, the local settings
 * of the current kiosk definition are discarded, and that definition's local descriptor becomes
 * the active application descriptor.
 */
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Services;
using ObdeVex.Modules.Kiosk.Services.Printing;
using Prism.Events;
using System;

namespace ObdeVex.Modules.Kiosk.Services
{
    public class ResetToDefaultDefinitionRequestWatcher
    {
        private readonly ObdeVex.Kiosk.Model.Services.IAppDescryptorService appDescryptorService;
        private readonly KioskAppDefinitionsService kioskAppDefinitionsService;
        public ResetToDefaultDefinitionRequestWatcher(IEventAggregator eventAggregator, KioskAppDefinitionsService kioskAppDefinitionsService, ObdeVex.Kiosk.Model.Services.IAppDescryptorService appDescryptorService)
        {
            this.kioskAppDefinitionsService = kioskAppDefinitionsService;
            this.appDescryptorService = appDescryptorService;
            var resetToDefaultDefinitionRequestedEvent = eventAggregator.GetEvent<Common.Events.ResetToDefaultDefinitionRequested>();

            // This Prism Subscribe overload runs the handler on the publisher's thread and holds
            // the subscriber only through a weak reference.
            resetToDefaultDefinitionRequestedEvent.Subscribe(OnResetToDefaultDefinitionRequested);
        }

        void OnResetToDefaultDefinitionRequested()
        {
            // Clearing runs before the descriptor is read, so GetLocalDescryptor sees the state
            // left by ClearLocalSettings.
            kioskAppDefinitionsService.ClearLocalSettings(kioskAppDefinitionsService.CurrentDefinition);
            appDescryptorService.ApplicationDescryptor = kioskAppDefinitionsService.GetLocalDescryptor(kioskAppDefinitionsService.CurrentDefinition);
        }
    }
}
