/*
 * Connects the application's sessions with Noah actions for audiometry. CreateSessionList wraps
 * every action of the current client's sessions in a NOAHSession. Load fills a session from the
 * first action it is given, and Save and Update write a session back through FillAction. Each
 * written action carries two payloads: the public data holds the first test converted to the 502
 * audiometric format, and the private data holds the whole session as bytes. Load restores from
 * the private bytes only for actions whose module id matches this generator's, and Remove deletes
 * only such actions.
 */
using ObdeVex.Model.Audiometry;
using IA.Common.CommonTools;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Database.NoahDatabaseNext;
using SELDAVEX.Database.NoahDatabaseNext.SessionBytesConverter;
using HIMSA.AudioSession.Format502;
using NoahDatabaseZalnoria.Converters;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NoahDatabaseZalnoria
{
    /// <summary>
    /// Generates ISession (he noah session wrapper) convert them to noah actions and convert noah actions back to ISessions. 
    /// </summary>
    public class AudiometrySessionGenerator : ISessionsGenerator
    {
        /// <summary>
        /// Marks actions written by this generator; Load, Update and Remove treat an action as
        /// their own only when its ModuleID equals this value.
        /// </summary>
        private const int zalnoriaModuleId = 8781825;
        private const short noahFormat502 = 502;
        private const short noahFormat502ext = 0;

        private readonly AudiometryTestToHimsa502FormatConverter aplisuiteTestsToHimsaConverter = new AudiometryTestToHimsa502FormatConverter();
        private readonly AudiogramParser audiogramParser = new AudiogramParser();
        /// <summary>
        /// Supplies the current client and creates new actions; it is set once in the constructor
        /// and used by every other method.
        /// </summary>
        private INoahXModuleInterface moduleServer;

        public AudiometrySessionGenerator(INoahXModuleInterface mod)
        {
            moduleServer = mod;
        }

        public List<ISession> CreateSessionList()
        {
            List<ISession> listOfSessions = new List<ISession>();
            // Each action of each session becomes its own session wrapper with no second action,
            // so two sessions holding three actions in total yield three entries.
            foreach (INoahXSession s in moduleServer.CurrentClient.Sessions)
                foreach (INoahXAction a in s.Actions)
                {
                    // Create session
                    ISession session = new NOAHSession(moduleServer, a, null, ModuleId.Audiometry);
                    listOfSessions.Add(session);
                }

            // An empty result comes back as null rather than as an empty list, so callers must
            // check for null.
            return listOfSessions.Count != 0 ? listOfSessions : null;
        }

        public bool Load(IEnumerable<INoahXAction> actions, ISession destination)
        {
            // Get first action in the collection
            INoahXAction noahAction = actions.FirstOrDefault();
            if (noahAction == null)
                return false;

            // Only audiometric-result actions are read; any other data type leaves destination
            // untouched and still returns true.
            if ((noahAction.DataType != null) && (noahAction.DataType.Code == (int)DataCode.AudiometricResults))
            {
                // An action written by this generator restores the full session from its private
                // bytes, and the converter's result becomes the return value.
                if (noahAction.ModuleID == zalnoriaModuleId)
                    return SessionBytesConverter.FromByteArray(noahAction.PrivateData as byte[], destination);
                else
                {
                    // Actions from other modules carry no session bytes here, so their public data
                    // is wrapped in a single new test on the destination.
                    var newTest = destination.GetInstance<ITest>();
                    newTest.Name = "Tone audiogram data";
                    newTest.Data = noahAction.PublicData as byte[];
                }
            }

            return true;
        }

        public IEnumerable<INoahXAction> Save(ISession session, DateTime groupId)
        {
            // Only the first test is stored; a session with no tests still gets an action, because
            // FillAction leaves the public data null when test is null.
            ITest test = session.Tests.FirstOrDefault();
            INoahXAction newAction = moduleServer.CreateAction();
            FillAction(session, groupId, test, newAction);

            return new List<INoahXAction>()
            {
              newAction
            };
        }

        public void Update(INoahXAction objA, INoahXAction objB, INoahXAction objC, ISession source)
        {
            if (objA == null)
                return;

            var test = source.Tests.FirstOrDefault();
            if (test == null)
                return;

            // Only objA is rewritten, and only if it is an audiometric result owned by this
            // module; passing its own ActionGroup back keeps the action in its group.
            if (objA.DataType != null && objA.DataType.Code == (int)DataCode.AudiometricResults && objA.ModuleID == zalnoriaModuleId)
            {
                FillAction(source, objA.ActionGroup, test, objA);
            }
        }

        private void FillAction(ISession session, DateTime groupId, ITest test, INoahXAction targetAction)
        {
            // create noahActionData format for storing
            byte[] data = null;
            // If the test data does not parse as an audiometry test, the public data stays null
            // while the session bytes are still written as private data.
            if (test != null && audiogramParser.TryParse<AudiometryTest>(test.Data, out AudiometryTest audiogram))
            {
                HIMSAAudiometricStandard audiogram502Format = aplisuiteTestsToHimsaConverter.Convert(audiogram);
                data = SerializeWrapper<HIMSAAudiometricStandard>.Save(audiogram502Format);
            }

            // create session format for Amliuite
            byte[] sessionBytes = SessionBytesConverter.ToByteArray(session);

            // generate action data
            targetAction.Description = $"Audiogram data (format502)";
            // Code, format and extension are all overwritten, so an action refilled by Update ends
            // up with the same type fields as one created by Save.
            targetAction.DataType.Code = (int)DataCode.AudiometricResults;
            targetAction.DataType.Format = noahFormat502;
            targetAction.DataType.FormatExt = noahFormat502ext;
            targetAction.PublicData = data;
            targetAction.PrivateData = sessionBytes;
            targetAction.ActionGroup = groupId;
        }

        public void Remove(INoahXAction objA, INoahXAction objB, INoahXAction journal)
        {
            // All three arguments are checked the same way; nulls and actions of other modules are
            // skipped, so only this module's actions are deleted.
            foreach (INoahXAction action in new[] { objA, objB, journal })
                if (action != null && action.ModuleID == zalnoriaModuleId)
                    action.Delete();
        }
    }
}
