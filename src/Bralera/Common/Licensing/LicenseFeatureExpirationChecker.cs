/*
 * Enforces licence feature expiry by restarting the application after a grace period. The
 * constructor reads the active features once. Run asks the reminder service about features
 * expiring within a month, then starts a repeating timer. Each tick dispatches on m_state:
 * minute-by-minute checks, then a 50-minute wait after the first warning toast, then a 10-minute
 * wait after the final toast, then the restart call. The timer and feature set are static and
 * shared by every instance, while toasts are shown through the WPF dispatcher from the timer's
 * pool thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using ObdeVex.Common.Tools.WPF.Toasts;
using ObdeVex.I18nResources.Properties;
using Bralera.Common.Licensing.Model;
using Bralera.Common.Licensing.Providers;
using Bralera.Common.Services.Abstracts;
using Bralera.Common.Licensing.Services;
using Notification.Wpf;
using Timer = System.Timers.Timer;

namespace Bralera.Common.Licensing;

public class LicenseFeatureExpirationChecker : IDisposable
{
    /// <summary>
    /// Null until Run creates it, and shared by all instances, so a second Run overwrites the
    /// reference Dispose later acts on.
    /// </summary>
    private static Timer Timer;
    private readonly NotificationManagerWrapper         m_notificationManagerWrapper;
    private readonly IRestartApplicationService         m_restartApplicationService;
    private readonly ILicenseFeatureExpirationReminder  m_remindersService;
    /// <summary>
    /// Current stage of the restart sequence, starting at the enum's default value. Only
    /// TimerOnElapsed and ExecuteValidation change it.
    /// </summary>
    private          LicenseFeatureExpirationCheckerTimerState m_state;

    /// <summary>
    /// Millisecond intervals from the static constructor: 60000 for checks, 600000 before the final
    /// restart and 3000000 as the grace period.
    /// </summary>
    private static readonly double  m_checkInterval;
    private static readonly double  m_reminderInterval;
    private static readonly double  m_restartDelay;
    /// <summary>
    /// A static field written by each constructor call.
    /// </summary>
    private static HashSet<Feature> m_features;

    /// <summary>
    /// Watches the features of the licence the provider holds now; with no licence, none.
    /// </summary>
    public LicenseFeatureExpirationChecker(ILicenseProvider licenseProvider,
        NotificationManagerWrapper notificationManagerWrapper,
        IRestartApplicationService restartApplicationService,
        ILicenseFeatureExpirationReminder remindersService)
    {
        m_notificationManagerWrapper = notificationManagerWrapper;
        m_restartApplicationService = restartApplicationService;
        m_remindersService = remindersService;
        // With no licence, an empty set is used, so ExecuteValidation never finds an expired
        // feature. Because the field is static, this assignment replaces the set for every
        // existing instance.
        m_features = licenseProvider.LicenseInfo?.GetAllActiveFeatures() ?? new HashSet<Feature>();
    }

    /// <summary>
    /// Reminders are sent synchronously first, so the first timed check lands one minute after Run
    /// returns.
    /// </summary>
    public void Run()
    {
        SendRemindersIfNeededForSoonToBeExpiredFeatures();

        ConfigureTimer();
    }

    private void ConfigureTimer()
    {
        Timer = new Timer();
        // Auto-reset means a changed Interval takes effect for all later ticks.
        Timer.AutoReset = true;
        Timer.Interval = m_checkInterval;
        Timer.Elapsed += TimerOnElapsed;
        Timer.Start();
    }

    /// <summary>
    /// The cutoff is one calendar month past midnight today. The reminder service decides what to
    /// do with it.
    /// </summary>
    private void SendRemindersIfNeededForSoonToBeExpiredFeatures()
    {
        // remind users a month earlier;
        m_remindersService.RemindAboutFeaturesSoonToBeExpiredIfNeeded(m_features, DateTime.Today.AddMonths(1));
    }

    /// <summary>
    /// Each tick handles exactly one stage. After AwaitingRestart is reached, the timer keeps
    /// calling InitiateApplicationRestart every 10 minutes while the state stays there.
    /// </summary>
    private void TimerOnElapsed(object sender, ElapsedEventArgs elapsedEventArgs)
    {
        switch (m_state)
        {
            case LicenseFeatureExpirationCheckerTimerState.CheckingFeatureExpiration:
                ExecuteValidation();
                break;
            case LicenseFeatureExpirationCheckerTimerState.AwaitingFinalNotification:
                // Invoke waits for the UI thread to show the final toast. The 10-minute interval
                // set next matches the "now + 10 minutes" time shown in it.
                System.Windows.Application.Current.Dispatcher.Invoke(AcknowledgeFeatureExpirationAndScheduleRestart);
                Timer.Interval = m_reminderInterval;
                m_state = LicenseFeatureExpirationCheckerTimerState.AwaitingRestart;
                break;
            case LicenseFeatureExpirationCheckerTimerState.AwaitingRestart:
                InitiateApplicationRestart();
                break;
        }
    }

    private void ExecuteValidation()
    {
        // A feature whose expiration date is today still passes, because the test is strictly
        // earlier than midnight today. Yesterday's date fails.
        var needToRestart = m_features.Any(feature => feature.ExpirationDate < DateTime.Today);

        // Example: expiry found at minute 0, so the toast says restart at 0 + 60. The final toast
        // comes at minute 50, saying 50 + 10, and the restart runs at minute 60.
        if(needToRestart)
        {
            System.Windows.Application.Current.Dispatcher.Invoke(NotifyUserAboutAlmostGeneratedApplicationRestart);
            Timer.Interval = m_restartDelay; // configure grace period until the restart gets triggered
            m_state = LicenseFeatureExpirationCheckerTimerState.AwaitingFinalNotification;
        }
    }

    /// <summary>
    /// Reached from a timer tick or from a toast's Restart now click, so it can run on either a
    /// pool thread or the UI thread.
    /// </summary>
    private void InitiateApplicationRestart()
    {
        m_restartApplicationService.RestartApplication(
            System.Windows.Application.ResourceAssembly.ManifestModule.Name,
            System.Windows.Application.ResourceAssembly.Location
        );
    }

    /// <summary>
    /// Joins the general expiry text and the dated warning with two newlines, giving a blank line
    /// between them. The date is formatted in the current culture.
    /// </summary>
    private static string FinalSystemForcedNotificationActionText(DateTime applicationRestartDate)
    {
        return string
            .Join(
                Environment.NewLine + Environment.NewLine,
                Resources.Some_features_have_expired,
                string.Format(Resources.If_you_dont_restart_now_feature_license_expiration_with_date, applicationRestartDate)
            );
    }

    private static string getRestartQuestionText(DateTime applicationRestartDate)
    {
        return string.Format(Resources.Some_features_have_expired_with_date, applicationRestartDate);
    }

    /// <summary>
    /// Warning shown when expiry is first detected. Both buttons have texts, but only the right one
    /// has a click action set here.
    /// </summary>
    private ToastNotification GenerateApplicationRestartToastNotification(DateTime applicationRestartDate)
    {
        return ToastNotificationBuilder.Build(notification => notification
                .SetTitle(Resources.Obdevex_restart_required)
                .SetMessage(FinalSystemForcedNotificationActionText(applicationRestartDate))
                .SetNotificationType(NotificationType.Warning)
                .SetLeftButtonText(Resources.Restart_later)
                .SetRightButtonText(Resources.Restart_now)
                .SetOnRightClick(InitiateApplicationRestart)
                .SetExpirationTime(NotificationExpiration.Indefinite)
                .SetCloseOnClick(false)
        );
    }

    /// <summary>
    /// Shown at the start of the final 10 minutes, with a single restart button and no expiry.
    /// </summary>
    private ToastNotification GenerateApplicationRestartApproachingToastNotification(DateTime applicationRestartDate)
    {
        return ToastNotificationBuilder.Build(notification => notification
                .SetTitle(Resources.Obdevex_is_about_to_restart)
                .SetMessage(getRestartQuestionText(applicationRestartDate))
                .SetNotificationType(NotificationType.Warning)
                .SetRightButtonText(Resources.Restart_now)
                .SetOnRightClick(InitiateApplicationRestart)
                .SetExpirationTime(NotificationExpiration.Indefinite)
                .SetCloseOnClick(false)
        );
    }

    private void AcknowledgeFeatureExpirationAndScheduleRestart()
    {
        var applicationRestartDate = DateTime.Now.AddMinutes(10);

        m_notificationManagerWrapper.Show(GenerateApplicationRestartApproachingToastNotification(applicationRestartDate));
    }

    private void NotifyUserAboutAlmostGeneratedApplicationRestart()
    {
        // 60 minutes equals the 50-minute grace interval plus the 10-minute final interval.
        m_notificationManagerWrapper.Show(GenerateApplicationRestartToastNotification(DateTime.Now.AddMinutes(60)));
    }

    public void Dispose()
    {
        // Timer is null if Run never ran, hence the null-conditional.
        Timer?.Dispose();
    }

    /// <summary>
    /// The intervals are computed once per process: 1, 10 and 50 minutes become 60000, 600000 and
    /// 3000000 ms.
    /// </summary>
    static LicenseFeatureExpirationChecker()
    {
        var checkIntervalTimeSpan = TimeSpan.FromMinutes(1);

        m_checkInterval        = checkIntervalTimeSpan.TotalMilliseconds;
        checkIntervalTimeSpan  = TimeSpan.FromMinutes(10);
        m_reminderInterval     = checkIntervalTimeSpan.TotalMilliseconds;
        checkIntervalTimeSpan  = TimeSpan.FromMinutes(50);
        m_restartDelay         = checkIntervalTimeSpan.TotalMilliseconds;
    }
}
