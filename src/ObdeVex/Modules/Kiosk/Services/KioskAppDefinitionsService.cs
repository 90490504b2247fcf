/*
 * Manages kiosk definition (.kad) files. Each definition has a base copy in a KioskAppDefinitions
 * folder under disk storage and a same-named local copy, which receives edits, in
 * LocalKioskAppDefinitions; a JSON order file lists the entries. Construction restores the list
 * from the order file, else from .kad files in the base folder, else from bundled workflows, then
 * selects the first entry. Selecting a definition exports the previous live descriptor to its
 * local copy, loads the new local copy into IAppDescryptorService, refreshes the PIN and requests
 * a settings reload. Each order-file write first drops entries whose base file is gone.
 */
namespace ObdeVex.Modules.Kiosk.Services
{
    using Bralera.Common.Services;
    using ObdeVex.Modules.Common.Events;
    using ObdeVex.Modules.Kiosk.Model;
    using ObdeVex.Modules.Kiosk.Properties;
    using ObdeVex.Kiosk.Model.ApplicationDefinition;
    using ObdeVex.Kiosk.Model.PropertiesNames;
    using ObdeVex.Kiosk.Model.Services;
    using ObdeVex.Kiosk.Model;
    using ObdeVex.Common.Tools.WPF;
    using Prism.Events;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows.Media.Imaging;

    public class KioskAppDefinitionsService
    {
        private readonly IEventAggregator eventAggregator;

        private readonly JsonSerializerQueue jsonSerializerQueue;
        private readonly PinUpdateService pinUpdateService;
        private readonly Settings settings;
        /// <summary>
        /// The same list instance is handed out by AvailableDefinitions and refilled in place, so
        /// holders of it see later changes.
        /// </summary>
        private List<KioskAppDefinitionProperties> availableDefinitions = new List<KioskAppDefinitionProperties>();
        private const string definitionsSubfolderName = "KioskAppDefinitions";
        private const string localDefinitionsSubfolderName = "LocalKioskAppDefinitions";
        private const string definitionsOrderFileName = "AvailableDefinitionOrder.json";
        private const string separator = "_";
        /// <summary>
        /// Two-digit year down to milliseconds gives 15 digits, so importing French.kad yields
        /// French_, those digits, then .kad.
        /// </summary>
        private const string timeStampFormat = "yyMMddHHmmssfff";

        /// <summary>
        /// Resolved against the main definitions directory and imported as default entries by
        /// ResetToDefaultDefinitions.
        /// </summary>
        private static readonly string[] defaultWorkflowsNames = new[]
                                                                 {
                                                                     "English.kad",
                                                                     "French.kad",
                                                                     "Portuguese.kad",
                                                                     "Spanish.kad",
                                                                 };

        private DirectoryInfo defaultDefinitionsDirectory;
        private DirectoryInfo definitionsDirectory;
        private DirectoryInfo localDefinitionsDirectory;
        private IAppDescryptorService appDescryptorService;
        private KioskAppDefinitionProperties currentDefinition;

        /// <summary>
        /// Both storage folders are created before LoadDefinitionsOrder, which copies files into
        /// them and writes the order file; eventAggregator may be null, which disables export on
        /// settings save and reload requests.
        /// </summary>
        internal KioskAppDefinitionsService(
            IAppDescryptorService appDescryptorService,
            JsonSerializerQueue jsonSerializerQueue,
            DiskStorageProvider diskStorageProvider,
            IDefinitionFilesMainDirectoryProvider definitionsFilesMainDirectoryProvider,
            IEventAggregator eventAggregator,
            PinUpdateService pinUpdateService,
            Settings settings)
        {
            this.eventAggregator = eventAggregator;
            this.appDescryptorService = appDescryptorService;
            this.jsonSerializerQueue = jsonSerializerQueue;
            this.pinUpdateService = pinUpdateService;
            this.settings = settings;
            this.defaultDefinitionsDirectory = new DirectoryInfo(definitionsFilesMainDirectoryProvider.DefinitionsMainDirectoryPath);
            this.definitionsDirectory = new DirectoryInfo(Path.Combine(diskStorageProvider.StoragePath, definitionsSubfolderName));
            this.localDefinitionsDirectory = new DirectoryInfo(Path.Combine(diskStorageProvider.StoragePath, localDefinitionsSubfolderName));
            if (!this.definitionsDirectory.Exists)
            {
                this.definitionsDirectory.Create();
            }

            if (!this.localDefinitionsDirectory.Exists)
            {
                this.localDefinitionsDirectory.Create();
            }

            // Event registrations.
            if (this.eventAggregator != null)
            {
                // After each completed settings save, the live descriptor is written over the
                // current definition's local copy and the order file is rewritten.
                this.eventAggregator.GetEvent<SettingsSaveCompletedEvent>().Subscribe(this.ExportSettings);
            }

            // Load order of available definitions to use.
            this.LoadDefinitionsOrder();
        }

        /// <summary>
        /// Raises when available definitions changed.
        /// Especially when one or more definition removed from or added to <see cref="AvailableDefinitions"/> collection.
        /// </summary>
        public event EventHandler AvailableDefinitionsChanged;

        /// <summary>
        /// Raised last in StartDescryptor, after loading, PIN update and export.
        /// </summary>
        public event EventHandler CurrentDefinitionsChanged;

        /// <summary>
        /// List of user-defined definitions.
        /// </summary>
        public List<KioskAppDefinitionProperties> AvailableDefinitions
        {
            get
            {
                return this.availableDefinitions;
            }
        }

        /// <summary>
        /// Currently selected definition to use.
        /// </summary>
        public KioskAppDefinitionProperties CurrentDefinition
        {
            get
            {
                return this.currentDefinition;
            }

            set
            {
                // Assigning the definition that is already current does nothing, so no export or
                // reload happens.
                if (value != this.currentDefinition)
                {
                    // The outgoing descriptor is exported only while the definition is still
                    // listed; after SetOrder removed it, its files are deleted, and exporting
                    // would recreate its local copy.
                    if (this.currentDefinition != null
                        && !string.IsNullOrWhiteSpace(this.currentDefinition.FileName)
                        && this.AvailableDefinitions.Contains(this.CurrentDefinition))
                    {
                        this.ExportSettings();
                    }

                    // Set before StartDescryptor because ExportSettings there reads
                    // CurrentDefinition to choose the file to write.
                    this.currentDefinition = value;
                    this.StartDescryptor(value);
                }
            }
        }

        public void ClearLocalSettings(KioskAppDefinitionProperties target)
        {
            // The first path lies in the base folder and the second in the local folder, so the
            // copy replaces the edited local file with the unedited base file.
            var localDefinitionPath = Path.Combine(this.definitionsDirectory.FullName, target.FileName);
            var definitionsPath = Path.Combine(this.localDefinitionsDirectory.FullName, target.FileName);
            // to clear presets
            if (File.Exists(localDefinitionPath))
            {
                // If the base file is missing, the local copy stays as it was.
                File.Copy(localDefinitionPath, definitionsPath, true);
            }

            // Reloads from the current definition's local copy, whichever target was cleared.
            this.appDescryptorService.ApplicationDescryptor = this.GetLocalDescryptor(this.CurrentDefinition);
            this.pinUpdateService.PinUpdate();
            this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Publish();
        }

        /// <summary>
        /// Reads the unedited base copy; like GetLocalDescryptor it goes through GetDescryptor,
        /// which fills missing default texts.
        /// </summary>
        public ApplicationDescryptor GetBaseDescryptor(KioskAppDefinitionProperties properties)
        {
            var path = Path.Combine(this.definitionsDirectory.FullName, properties.FileName);
            return this.GetDescryptor(path);
        }

        public ApplicationDescryptor GetLocalDescryptor(KioskAppDefinitionProperties properties)
        {
            var path = Path.Combine(this.localDefinitionsDirectory.FullName, properties.FileName);
            return this.GetDescryptor(path);
        }

        /// <summary>
        /// target is a file name in the base folder; when its preset settings lack a PIN,
        /// Settings.BeepDefaultPin is returned.
        /// </summary>
        public string GetDefaultPinFromKad(string target)
        {
            ApplicationDescriptorSlideElement kadDescryptor;
            using (var kadStream = File.OpenRead(Path.Combine(this.definitionsDirectory.FullName, target)))
            {
                kadDescryptor = this.jsonSerializerQueue.DeserializeSignedData<ApplicationDescriptorSlideElement>(kadStream);
            }

            if (!kadDescryptor.PresetSettingsDescryptor.Properties.TryGetValue(nameof(PresetSettingsNames.SettingsPIN), out var pin))
            {
                return this.settings.BeepDefaultPin;
            }

            return pin;
        }

        /// <summary>
        /// Imports a definition from ".kad" file at specified path. It copies chosen source file to <see cref="KioskAppDefinitionsService"/>'s internal storage and adds created
        /// <see cref="KioskAppDefinitionProperties"/> to <see cref="AvailableDefinitions"/> collection.
        /// </summary>
        /// <param name="filePath">Path to definition to import.</param>
        /// <param name="isDefault">Defines, whether definition to import is default or not. Default definition cannot be deleted.</param>
        /// <returns>Returns list item that represents created <see cref="KioskAppDefinitionProperties"/>.</returns>
        public KioskAppDefinitionProperties ImportDefinition(string filePath, bool isDefault)
        {
            FileInfo fileToImport = new FileInfo(filePath);
            // Strips the extension text, so English.kad gives English; a name without an extension
            // is kept whole.
            string fileName = fileToImport.Extension != string.Empty ? fileToImport.Name.Replace(fileToImport.Extension, string.Empty) : fileToImport.Name;

            string newFileName;
            // A path inside the base folder, found by substring match, is already stored, so it
            // keeps its name and is not copied; any other source gets a timestamped name, so
            // repeated imports become separate definitions.
            if (filePath.Contains(this.definitionsDirectory.FullName))
            {
                newFileName = fileToImport.Name;
            }
            else
            {
                newFileName = fileName + separator + DateTime.Now.ToString(timeStampFormat) + fileToImport.Extension;
            }

            var definitionFilePath = Path.Combine(this.definitionsDirectory.FullName, newFileName);
            var storedDefinitionFilePath = Path.Combine(this.localDefinitionsDirectory.FullName, newFileName);
            if (!filePath.Contains(this.definitionsDirectory.FullName))
            {
                // Copy without overwrite throws if a file of that name exists.
                File.Copy(filePath, definitionFilePath, false);
            }

            // Created only when missing, so edits already saved in the local copy survive a
            // re-import of a base file.
            if (!File.Exists(storedDefinitionFilePath))
            {
                File.Copy(filePath, storedDefinitionFilePath, false);
            }

            // Name and icon come from the local copy, so they reflect saved edits.
            KioskAppDefinitionProperties importedListItem = this.CreateKioskAppDefinitionProperties(storedDefinitionFilePath, isDefault);

            // If an entry with the same FileName is listed, nothing is added, yet the new item is
            // still returned.
            this.AddDefinitionToList(importedListItem);

            return importedListItem;
        }

        /// <summary>
        /// Deletes the files of every listed definition, then imports the four bundled workflows as
        /// default entries; CurrentDefinition is not changed here.
        /// </summary>
        public void ResetToDefaultDefinitions()
        {
            this.ClearAvailableDefinitions();

            foreach (string workflowPath in this.GetDefaultWorkflowsPaths())
            {
                this.ImportDefinition(workflowPath, true);
            }
        }

        /// <summary>
        /// Sets order of definitions.
        /// </summary>
        /// <param name="enumerable">
        /// Enumerable of <see cref="KioskAppDefinitionProperties"/> ordered respectively to desired order.
        /// Every definition that not exist in <see cref="AvailableDefinitions"/> collection,
        /// will be added to end of list (of <see cref="AvailableDefinitions"/>).
        /// </param>
        internal void SetOrder(IEnumerable<KioskAppDefinitionProperties> enumerable)
        {
            // Both differences use the type's default equality; definitions missing from the new
            // sequence lose their base and local files.
            var listToClear = AvailableDefinitions.Except(enumerable).ToList();
            var listToAdd = enumerable.Except(AvailableDefinitions).ToList();
            foreach (var item in listToClear)
            {
                this.RemoveDefinitionsFile(item);
            }

            foreach (var item in listToAdd)
            {
                this.AddDefinitionToList(item);
            }

            // The list is replaced by the sequence itself, so the sequence's order becomes the
            // list order.
            this.availableDefinitions.Clear();
            this.availableDefinitions.AddRange(enumerable);
            // An empty sequence leaves no definitions, so the bundled defaults are imported.
            if (!this.availableDefinitions.Any())
            {
                this.ResetToDefaultDefinitions();
            }

            // If the current definition was removed, the first entry becomes current, which
            // exports it and writes the order file; otherwise SetOrder leaves the order file to
            // the next export.
            if (listToClear.Contains(this.currentDefinition))
            {
                this.CurrentDefinition = this.availableDefinitions.FirstOrDefault();
            }

            this.AvailableDefinitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        private void ClearAvailableDefinitions()
        {
            // Walks a snapshot because RemoveDefinition removes from the list itself.
            foreach (var kioskAppDefinitionProperties in this.availableDefinitions.ToList())
            {
                this.RemoveDefinition(kioskAppDefinitionProperties);
            }
        }

        /// <summary>
        /// Adds inputed list item to <see cref="AvailableDefinitions"/> if there is no such list item in the collection.
        /// </summary>
        /// <param name="listItem">Definition to add to list.</param>
        private void AddDefinitionToList(KioskAppDefinitionProperties listItem)
        {
            // Uniqueness is by FileName, and the event fires only when an item is really added.
            if (!this.availableDefinitions.Where(s => s.FileName == listItem.FileName).Any())
            {
                this.availableDefinitions.Add(listItem);
                this.AvailableDefinitionsChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private KioskAppDefinitionProperties CreateKioskAppDefinitionProperties(string filePath, bool isDefault)
        {
            FileInfo fileInfo = new FileInfo(filePath);
            string filename = fileInfo.Name;
            string name = string.Empty;
            BitmapImage icon = null;

            using (var kadFile = File.OpenRead(filePath))
            {
                var descryptor = this.jsonSerializerQueue.DeserializeSignedData<ApplicationDescryptor>(kadFile);
                if (!string.IsNullOrWhiteSpace(descryptor?.FriendlyName))
                {
                    name = descryptor.FriendlyName;
                }
                else
                {
                    // Text before the first underscore, so Spanish_ with a stamp gives Spanish;
                    // without an underscore the extension stays, so Custom.kad stays Custom.kad.
                    name = filename.Contains("_") ? filename.Substring(0, filename.IndexOf("_")) : filename;
                }

                if (descryptor?.IconBitmapData != null)
                {
                    icon = ImageUtilities.ConvertByteArrayToBitmapImage(descryptor.IconBitmapData);
                }
            }

            KioskAppDefinitionProperties properties = new KioskAppDefinitionProperties(filename, name, icon, isDefault);

            return properties;
        }

        /// <summary>
        /// Requires CurrentDefinition to be set; writes the live descriptor, signed, over its local
        /// copy.
        /// </summary>
        private void ExportSettings()
        {
            var path = Path.Combine(this.localDefinitionsDirectory.FullName, this.CurrentDefinition.FileName);
            var fileInfo = new FileInfo(path);
            if (!fileInfo.Exists)
            {
                // FileMode.Truncate fails on a missing file, so an empty one is created first and
                // its stream is closed at once.
                using (fileInfo.Create())
                {
                }
            }

            // Truncate empties the old content, so a shorter document leaves no stale bytes.
            using (var definitionFile = new FileStream(path, FileMode.Truncate))
            {
                this.jsonSerializerQueue.SignAndSerialize(this.appDescryptorService.ApplicationDescryptor, definitionFile);
            }

            this.SaveDefinitionsOrder();
        }

        /// <summary>
        /// Imports each unlisted .kad in the base folder as non-default; ImportDefinition keeps its
        /// name and only adds a missing local copy.
        /// </summary>
        private void FillDefinitionsListWithExistingDefinitions()
        {
            foreach (var fileInfo in this.GetAllDefinitionsFilesInfo())
            {
                if (!this.AvailableDefinitions.Where(s => s.FileName == fileInfo.Name).Any())
                {
                    this.ImportDefinition(fileInfo.FullName, false);
                }
            }
        }

        private IEnumerable<FileInfo> GetAllDefinitionsFilesInfo()
        {
            var extension = ".kad";
            var definitionsDirectory = new DirectoryInfo(this.definitionsDirectory.ToString());
            // The extension match ignores case, so .KAD counts, and the order file is left out.
            var defs = definitionsDirectory.EnumerateFiles("*.*").Where(s => s.Extension.ToLowerInvariant() == extension.ToLowerInvariant());
            return defs;
        }

        private ApplicationDescryptor GetDescryptor(string path)
        {
            ApplicationDescryptor applicationDescryptor;
            using (var kadStream = File.OpenRead(path))
            {
                applicationDescryptor = this.jsonSerializerQueue.DeserializeSignedData<ApplicationDescryptor>(kadStream);
            }

            // Fills missing default texts before any caller reads the descriptor.
            ApplicationDescryptorUpdateService.Update(applicationDescryptor);

            return applicationDescryptor;
        }

        /// <summary>
        /// Existence is not checked here, so a missing bundled file makes File.Copy in
        /// ImportDefinition throw.
        /// </summary>
        private IEnumerable<string> GetDefaultWorkflowsPaths()
        {
            var paths = new string[defaultWorkflowsNames.Length];
            for (var i = 0; i < defaultWorkflowsNames.Length; i++)
            {
                paths[i] = Path.Combine(this.defaultDefinitionsDirectory.FullName, defaultWorkflowsNames[i]);
            }

            return paths;
        }

        private void LoadDefinitionsOrder()
        {
            var path = Path.Combine(this.definitionsDirectory.FullName, definitionsOrderFileName);
            var tempAvailableDefinitions = new List<KioskAppDefinitionProperties>();
            KioskAppDefinitionProperties currentSettingsProperties = null;
            if (File.Exists(path))
            {
                AvailableDefinitionsModel tempDefinitions;
                using (var stream = File.OpenRead(path))
                {
                    tempDefinitions = this.jsonSerializerQueue.Deserialize<AvailableDefinitionsModel>(stream);
                }

                foreach (var definition in tempDefinitions.Definitions)
                {
                    // Entries are built from local copies; a missing local copy is restored from
                    // the base copy, and an entry with neither file is dropped.
                    var dtos = Path.Combine(this.localDefinitionsDirectory.FullName, definition.FileName);

                    if (!File.Exists(dtos))
                    {
                        var otherPath = Path.Combine(this.definitionsDirectory.FullName, definition.FileName);
                        if (!File.Exists(otherPath))
                        {
                            continue;
                        }

                        File.Copy(otherPath, dtos);
                    }

                    var dto = this.CreateKioskAppDefinitionProperties(dtos, definition.IsBasicDefinition);
                    tempAvailableDefinitions.Add(dto);
                }
            }

            // A restored list replaces the current one and is saved, which can still drop entries
            // whose base file is gone.
            if (tempAvailableDefinitions.Any())
            {
                this.RefreshDefinitions(tempAvailableDefinitions);
            }
            else
            {
                this.FillDefinitionsListWithExistingDefinitions();
                // Bundled workflows are imported only when the base folder gave no entries.
                if (!this.availableDefinitions.Any())
                {
                    this.ResetToDefaultDefinitions();
                }

                this.SaveDefinitionsOrder();
            }

            // The first entry becomes current and is loaded and exported; with an empty list, null
            // matches the unset field and nothing loads.
            this.CurrentDefinition = currentSettingsProperties ?? this.AvailableDefinitions.FirstOrDefault();
        }

        private void RefreshDefinitions(IEnumerable<KioskAppDefinitionProperties> deserializedList)
        {
            this.availableDefinitions.Clear();
            this.availableDefinitions.AddRange(deserializedList);
            this.AvailableDefinitionsChanged?.Invoke(this, EventArgs.Empty);
            this.SaveDefinitionsOrder();
        }

        private void RemoveDefinition(KioskAppDefinitionProperties definition)
        {
            this.RemoveDefinitionsFile(definition);
            this.availableDefinitions.Remove(definition);
            this.AvailableDefinitionsChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Missing files are skipped, so removing an entry whose files are already gone does not
        /// throw.
        /// </summary>
        private void RemoveDefinitionsFile(KioskAppDefinitionProperties definition)
        {
            var defPath = Path.Combine(this.definitionsDirectory.FullName, definition.FileName);
            var editionsPath = Path.Combine(this.localDefinitionsDirectory.FullName, definition.FileName);
            if (File.Exists(defPath))
            {
                File.Delete(defPath);
            }

            if (File.Exists(editionsPath))
            {
                File.Delete(editionsPath);
            }
        }

        /// <summary>
        /// Treats the base folder as authoritative: unlisted base files are added first, then
        /// entries without a base file are removed along with their local copies.
        /// </summary>
        private void RemoveNotExistingDefinition()
        {
            this.FillDefinitionsListWithExistingDefinitions();
            foreach (var definition in this.AvailableDefinitions.ToList())
            {
                var fullPath = Path.Combine(this.definitionsDirectory.FullName, definition.FileName);
                var fi = new FileInfo(fullPath);
                if (!fi.Exists)
                {
                    this.RemoveDefinition(definition);
                }
            }
        }

        private void SaveDefinitionsOrder()
        {
            // Reconciles first, so the written order holds only definitions whose base file exists
            // at that moment.
            this.RemoveNotExistingDefinition();
            // File.Create overwrites the previous order file; entries keep list order with their
            // FileName and default flag.
            using (var stream = File.Create(Path.Combine(this.definitionsDirectory.FullName, definitionsOrderFileName)))
            {
                AvailableDefinitionsModel definitionsToSave = new AvailableDefinitionsModel
                                                              {
                                                                  Definitions = new List<AvailableDefinitionModel>(
                                                                      this.AvailableDefinitions.Select(x => new AvailableDefinitionModel
                                                                                                            {
                                                                                                                FileName = x.FileName,
                                                                                                                IsBasicDefinition = x.IsBasicDefinition
                                                                                                            }))
                                                              };

                this.jsonSerializerQueue.Serialize(definitionsToSave, stream);
            }
        }

        private void StartDescryptor(KioskAppDefinitionProperties value)
        {
            // The descriptor is set first so PinUpdate and the settings reload read the newly
            // loaded one.
            this.appDescryptorService.ApplicationDescryptor = this.GetLocalDescryptor(value);
            this.pinUpdateService.PinUpdate();
            this.eventAggregator?.GetEvent<ReloadSettingsRequired>().Publish();
            // Writing straight back persists the default texts filled in while loading and
            // rewrites the order file.
            this.ExportSettings();
            this.CurrentDefinitionsChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
