/*
 * Region name constants, listed alphabetically, that views and region managers refer to instead of
 * literal strings. Most use nameof, so the value equals the identifier and a rename changes both
 * together. Because these are const, their values are copied into every assembly that uses them at
 * compile time. Changing a value therefore requires rebuilding those assemblies, or the old string
 * stays in use.
 */
namespace ObdeVex.Common.Tools
{
     public static class RegionNames
     {
          public const string AutoTestAddon = nameof(AutoTestAddon);
          public const string CommentSection = nameof(CommentSection);
          public const string CommonAudiometrySettingsTone = nameof(CommonAudiometrySettingsTone);
          public const string ContentRegion = nameof(ContentRegion);
          public const string ContentSettingsRegion = nameof(ContentSettingsRegion);
          public const string CustomResetTimeSettings = nameof(CustomResetTimeSettings);
          public const string DatabaseSettingsFirstColumnRegion = nameof(DatabaseSettingsFirstColumnRegion);
          public const string DatabaseSettingsSecondColumnRegion = nameof(DatabaseSettingsSecondColumnRegion);
          public const string DefinitionSelectorRegion = nameof(DefinitionSelectorRegion);
          public const string DemographicPrintoutSettingsRegion = nameof(DemographicPrintoutSettingsRegion);
          public const string DesignDetailsRegion = nameof(DesignDetailsRegion);
          public const string DeviceIndicatorRegion = nameof(DeviceIndicatorRegion);
          public const string DeviceSettingsRegion = nameof(DeviceSettingsRegion);
          public const string ExaminerSelectionRegion = nameof(ExaminerSelectionRegion);
          public const string ExtendedHelpSettingsAddonRegion = nameof(ExtendedHelpSettingsAddonRegion);
          public const string GeneralSettingsAddons = nameof(GeneralSettingsAddons);
          public const string HelpButtonAddons = nameof(HelpButtonAddons);
          public const string HomeView = nameof(HomeView);
          public const string IndicatorsTable = nameof(IndicatorsTable);
          public const string InstructionBeforeTestsSettingsRegion = nameof(InstructionBeforeTestsSettingsRegion);
          public const string InstrumentVerificationSettingsRegion = nameof(InstrumentVerificationSettingsRegion);
          public const string KioskAppDefinitionsRegion = nameof(KioskAppDefinitionsRegion);
          public const string LicenseActivationRegion = nameof(LicenseActivationRegion);
          /// <summary>
          /// The value differs from the identifier. Any view or lookup that uses the literal region
          /// string must match "ModulePesenter" exactly, not the constant's name. Changing it here
          /// alone would leave such literals pointing at a region that no longer exists.
          /// </summary>
          public const string ModulePresenter = "ModulePesenter";
          public const string ModulesSelection = nameof(ModulesSelection);
          /// <summary>
          /// The value is the string "NavigationSideBarView", not the identifier. Lookups by
          /// literal string must use this text, and a rename of the constant will not change it.
          /// </summary>
          public const string NavigationSideBarRegion = "NavigationSideBarView";
          public const string NotificationsPresenter = nameof(NotificationsPresenter);
          public const string PatientDetailsAutoTestRegion = nameof(PatientDetailsAutoTestRegion);
          public const string PatientSelection = nameof(PatientSelection);
          public const string PatientsLastAudiogramHseBaselinesRegion = nameof(PatientsLastAudiogramHseBaselinesRegion); 
          public const string PatientsLastAudiogramIndicatorsRegion = nameof(PatientsLastAudiogramIndicatorsRegion);
          public const string PatientsLastAudiogramRegion = nameof(PatientsLastAudiogramRegion);
          public const string PatientView = nameof(PatientView);
          public const string PdfSettingsAddons = nameof(PdfSettingsAddons);
          public const string PinExtendedSettingsRegion = nameof(PinExtendedSettingsRegion);
          public const string PinInSettingsRegion = nameof(PinInSettingsRegion);
          public const string PopupPresenter = nameof(PopupPresenter);
          public const string PrescreenSection = nameof(PrescreenSection);
          public const string SessionList = nameof(SessionList);
          public const string SessionListViewTopbarButtons = nameof(SessionListViewTopbarButtons);
          public const string SettingsDialogAdditionalRegion = nameof(SettingsDialogAdditionalRegion);
     }
}
