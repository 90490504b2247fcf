/*
 * Keeps a rich-text comment editor in step with the test that PresentedTestService currently
 * presents. The constructor takes the main test and its session, builds a FlowDocument from that
 * session's Description, and subscribes to main-test changes. On each change, the current document
 * is first written back as XAML into the outgoing session's Description. The new test's session
 * then becomes current, and a fresh document is built from it. The UpdateDescription command does
 * the same write-back and, for a read-only test with a session, hands that session to
 * ISessionUpdater.
 */
using Bralera.DataProvider.Abstract;
using ObdeVex.Common.Services;
using ObdeVex.Modules.Common.Model;
using ObdeVex.Modules.Common.Tools;
using Prism.Commands;
using Prism.Mvvm;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;

namespace ObdeVex.Modules.Common.ViewModels
{
    public class CommentSectionViewModel : BindableBase
    {
        /// <summary>
        /// Backing field of IsLastTestNotNull; inside this class it changes only through the
        /// LastTest setter.
        /// </summary>
        public bool isLastTestNotNull;

        public StagingTest lastTest;

        private readonly ISessionUpdater sessionUpdater;

        private FlowDocument flowDoc;

        private Bralera.DataProvider.ISession lastSession;

        public CommentSectionViewModel(PresentedTestService presentedTestService, Bralera.DataProvider.Abstract.ISessionUpdater sessionUpdater)
        {
            this.LastTest = presentedTestService.MainTest;
            if (presentedTestService != null)
            {
                presentedTestService.MainTestChangedEvent += this.PresentedTestService_MainTestChangedEvent;
            }
            // The comment of the test shown already is loaded now; later tests load theirs on change.
            this.lastSession = this.lastTest?.Session;
            this.UpdateFlowDoc();
            this.UpdateDescription = new DelegateCommand(this.UpdateAndSave);
            this.sessionUpdater = sessionUpdater;
        }

        public FlowDocument FlowDoc
        {
            get => this.flowDoc;
            set => this.SetProperty(ref this.flowDoc, value);
        }

        public bool IsLastTestNotNull
        {
            get => this.isLastTestNotNull;
            set => this.SetProperty(ref this.isLastTestNotNull, value);
        }

        public StagingTest LastTest
        {
            get => this.lastTest;
            set
            {
                // IsLastTestNotNull is refreshed only when SetProperty reports a real change, so
                // assigning the same test again raises no notifications.
                if (this.SetProperty(ref this.lastTest, value))
                {
                    this.IsLastTestNotNull = this.lastTest != null;
                }
            }
        }

        public ICommand UpdateDescription { get; set; }

        private void PresentedTestService_MainTestChangedEvent(object sender, StagingTest e)
        {
            // Runs synchronously on the UI dispatcher, because the FlowDocument and the bound
            // properties are dispatcher objects.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // This must run before lastSession is replaced, so the edits land in the session
                // they were made for and not in the new test's session.
                this.UpdateDescriptionMethod();
                this.LastTest = e;
                if (e != null)
                {
                    this.lastSession = e.Session;
                }
                else
                {
                    this.lastSession = null;
                }

                this.UpdateFlowDoc();

            });
        }

        private void UpdateAndSave()
        {
            this.UpdateDescriptionMethod();
            // The description is written into the session object first; it is sent to the updater
            // only when the test is read-only and a session exists.
            if (this.lastTest.IsReadOnly && this.lastSession != null)
            {
                this.sessionUpdater.Update(new[] { this.lastSession });
            }
        }

        private void UpdateDescriptionMethod()
        {
            if (this.flowDoc != null && this.lastSession != null)
            {
                // Stores the whole document as a XAML string; nothing is written when either the
                // document or the session is missing.
                this.lastSession.Description = XamlWriter.Save(this.flowDoc);

            }
        }

        /// <summary>
        /// With no session, null is passed to the factory as the source string.
        /// </summary>
        private void UpdateFlowDoc() => this.FlowDoc = FlowDocumentFactory.CreateFromString(this.lastSession?.Description);
    }
}
