/*
 * Connects the application's sessions with Noah actions for tympanometry, where one session is
 * stored as two actions, one per ear. Save converts the first test into the 501 admittance format
 * once for the left ear and once for the right. Both actions carry the same whole-session bytes as
 * private data. CreateSessionList pairs such twin actions through SkipDuplicated, so each stored
 * session appears once, with the second ear's action passed along as its other action. Load
 * restores from the private bytes for this module's actions, Update refills both ear actions in
 * place, and Remove deletes only this module's actions.
 */
using Bralera.Common.Logging;
using ObdeVex.Domain;
using ObdeVex.Model.Tympanometer;
using ObdeVex.Modules.Tympanometer.Model;
using IA.Common.CommonTools;
using SELDAVEX.Common.DatabaseInterface;
using SELDAVEX.Database.NoahDatabaseNext;
using SELDAVEX.Database.NoahDatabaseNext.SessionBytesConverter;
using NoahDatabaseZalnoria;
using NoahDatabaseNextIa.HimsaDataFormats.Admittance.Format501;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NoahDatabaseZalnoria
{
    /// <summary>
    /// Generates ISession (he noah session wrapper) convert them to noah actions and convert noah actions back to ISessions. 
    /// </summary>
    class TympanometrySessionGenerator : ISessionsGenerator
    {
        /// <summary>
        /// Marks actions written by this generator; the value differs from the audiometry
        /// generator's, so each generator treats only its own actions as stored sessions.
        /// </summary>
        private const int zalnoriaModuleId = 8781826;
        private const short noahFormat501 = 501;
        private const short noahFormat501ext = 0;

        public static AcousticImmittanceAssessment impTest;
        private readonly TympanogramParser tympanogramParser = new TympanogramParser();
        private readonly TympTestToHimsa501FormatConverter tympToHimsa501Converter;
        private ILogger logger;
        private INoahXModuleInterface moduleServer;

        public TympanometrySessionGenerator(INoahXModuleInterface mod, ILogger logger)

        {
            moduleServer = mod;
            this.logger = logger;
            tympToHimsa501Converter = new TympTestToHimsa501FormatConverter(logger);
        }

        public List<ISession> CreateSessionList()
        {
            List<ISession> listOfSessions = new List<ISession>();
            foreach (INoahXSession noahSession in moduleServer.CurrentClient.Sessions)
                foreach (var (action, otherEar) in SkipDuplicated(noahSession.Actions))
                {
                    // Create session
                    ISession session = new NOAHSession(moduleServer, action, otherEar, ModuleId.Tympanometry);
                    listOfSessions.Add(session);
                }

            // An empty result comes back as null rather than as an empty list.
            return listOfSessions.Count != 0 ? listOfSessions : null;
        }

        public bool Load(IEnumerable<INoahXAction> actions, ISession destination)
        {
            // Get first action in the collection
            INoahXAction noahAction = actions.FirstOrDefault();
            if (noahAction == null)
                return false;

            // You need to check every time because some sessions store data per Noah actions, some per ear, etc
            if (noahAction.DataType.Code == (int)DataCode.TympanometricResultsLeft || noahAction.DataType.Code == (int)DataCode.TympanometricResultsRight)
            {
                if (noahAction.ModuleID == zalnoriaModuleId)
                    return SessionBytesConverter.FromByteArray(noahAction.PrivateData as byte[], destination);
                else
                {
                    // Actions from other modules carry no session bytes here, so their public data
                    // is wrapped in a single new test on the destination.
                    var newTest = destination.GetInstance<ITest>();
                    newTest.Name = "Tympanometry data";
                    newTest.Data = noahAction.PublicData as byte[];
                }
            }

            return true;
        }

        public void Remove(INoahXAction objA, INoahXAction objB, INoahXAction journal)
        {
            foreach (INoahXAction action in new[] { objA, objB, journal })
                if (action != null && action.ModuleID == zalnoriaModuleId)
                    action.Delete();
        }

        public IEnumerable<INoahXAction> Save(ISession session, DateTime groupId)
        {
            ITest test = session.Tests.FirstOrDefault();
            // Without a test, no action is created and null is returned instead of an empty list.
            if (test == null)
                return null;

            List<INoahXAction> actions = new List<INoahXAction>();
            INoahXAction newAction = moduleServer.CreateAction();
            // The same test is converted twice, once per ear. The two actions differ only in data
            // code and public data and share groupId and private bytes, which is exactly what
            // SkipDuplicated checks to pair them again.
            FillAction(session, groupId, test, newAction, Ear.Left);
            actions.Add(newAction);

            INoahXAction newAction2 = moduleServer.CreateAction();
            FillAction(session, groupId, test, newAction2, Ear.Right);
            actions.Add(newAction2);

            return actions;
        }

        public void Update(INoahXAction objA, INoahXAction objB, INoahXAction objC, ISession source)
        {
            if (objA == null)
                return;

            var test = source.Tests.FirstOrDefault();
            if (test == null || objA.DataType == null)
                return;

            // objB is refilled only when objA is a tympanometry action. Each action's ear comes
            // from its own data code, and any code other than the left one is refilled as the
            // right ear.
            if (objA.DataType.Code == (int)DataCode.TympanometricResultsLeft || objA.DataType.Code == (int)DataCode.TympanometricResultsRight)
            {
                if (objA.ModuleID == zalnoriaModuleId)
                    FillAction(source, objA.ActionGroup, test, objA, objA.DataType.Code == (int)DataCode.TympanometricResultsLeft ? Ear.Left : Ear.Right);
                if (objB != null && objB.ModuleID == zalnoriaModuleId)
                    FillAction(source, objB.ActionGroup, test, objB, objB.DataType.Code == (int)DataCode.TympanometricResultsLeft ? Ear.Left : Ear.Right);
            }
        }

        private void FillAction(ISession session, DateTime groupId, ITest test, INoahXAction newAction, Ear ear)
        {
            // Only one side per action is allowed, so Binaural and None throw ArgumentException.
            if (ear == Ear.Binaural || ear == Ear.None)
                throw new ArgumentException();

            // create noahActionData format for storing
            byte[] noahActionData = null;
            // If the data does not parse, or the converter returns null for this ear, the public
            // data stays null but the action is still written with the session bytes.
            if (tympanogramParser.TryParse<TympFile>(test.Data, out TympFile tympanogram))
            {
                AcousticImmittanceAssessment himsaFormatTymp = tympToHimsa501Converter.Convert(tympanogram, ear);
                if (himsaFormatTymp == null)
                    logger.Log(LogType.Info, "Tymp session is null");
                noahActionData = himsaFormatTymp?.ToByteArray();
            }

            // create session format for Zalnoria
            byte[] amliSessionData = SessionBytesConverter.ToByteArray(session);

            // generate action data
            newAction.Description = $"Tympanogram data. Format 501";
            // The data code alone records which ear the action holds; Update reads it back to
            // choose the ear when refilling.
            newAction.DataType.Code = ear == Ear.Left ? (short)DataCode.TympanometricResultsLeft : (short)DataCode.TympanometricResultsRight;
            newAction.PublicData = noahActionData;
            newAction.DataType.Format = noahFormat501;
            newAction.DataType.FormatExt = noahFormat501ext;
            newAction.PrivateData = amliSessionData;
            newAction.ActionGroup = groupId;
        }

        private IEnumerable<(INoahXAction, INoahXAction)> SkipDuplicated(INoahXActions sourceCollection)
        {
            // Actions are scanned in their stored order, and a pair is found only when the two
            // actions are adjacent.
            INoahXAction[] actions = sourceCollection.ToArray();
            List<(INoahXAction, INoahXAction)> tymps = new List<(INoahXAction, INoahXAction)>();
            for (int i = 0; i < actions.Length; i++)
            {
                INoahXAction action = actions[i];
                tymps.Add((action, null));
                if (i + 1 < actions.Length)
                {
                    INoahXAction nextAction = actions[i + 1];
                    // A pair needs both actions in format 501, both from this module, the same
                    // ActionGroup and byte-equal private data. For example, actions L, R, X where
                    // L and R match yield (L, R) and (X, null).
                    if (action.DataType.Format == 501 && nextAction.DataType.Format == 501) // This is tymp action
                    {
                        if (action.ModuleID == zalnoriaModuleId && nextAction.ModuleID == zalnoriaModuleId) // this is AIS Format
                            if (action.ActionGroup == nextAction.ActionGroup)
                                if (((byte[])action.PrivateData).SequenceEqual((byte[])nextAction.PrivateData))
                                {
                                    tymps[tymps.Count - 1] = (action, nextAction);
                                    // Skipping the next index keeps the paired action from also
                                    // becoming a session of its own.
                                    i++; // Duplicated session has exactly same blob (the other ear's action goes with the first as its action B)
                                }
                    }
                }
            }

            return tymps;
        }
    }
}
