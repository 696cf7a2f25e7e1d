/*
 * Backs the project file dialog. Its commands create, save and load projects, reach the rest of
 * the application only through events, and call Close when they finish. Saving asks the
 * RequestProject provider for the current project view model, turns it into a model and writes it
 * as indented JSON with type names. Loading checks every embedded type name before deserializing,
 * then publishes LoadProjectEvent. Close must be set before any command runs, or invoking it
 * throws.
 */
using Aude.CoreApplication.Interface.Events;
using Aude.CoreApplication.Interface.ViewModels.Track;
using Aude.Framework.Models;
using Aude.Framework.Models.Implementations;
using Aude.Framework.Models.Interfaces;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Prism.Commands;
using Prism.Events;
using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace Aude.CoreApplication.Interface.ViewModels.FileDialog
{
    public class FileDialogViewModel : ViewModel
    {
        /// <summary>
        /// Static, so every instance shares the path of the file last saved or loaded; null means
        /// no file has been chosen yet.
        /// </summary>
        public static string saveLocation;
        public Action Close;

        public ICommand SaveCommand { get; set; }
        public ICommand SaveAsCommand { get; set; }
        public ICommand LoadCommand { get; set; }
        public ICommand NewProjectCommand { get; set; }
        public ICommand NewProjectIfNoneCommand { get; set; }
        
        public FileDialogViewModel(IEventAggregator events) : base(events)
        {
            NewProjectCommand = new DelegateCommand(NewProject);
            NewProjectIfNoneCommand = new DelegateCommand(NewProjectIfNone);
            SaveCommand = new DelegateCommand(Save);
            SaveAsCommand = new DelegateCommand(SaveAs);
            LoadCommand = new DelegateCommand(Load);
        }

        private void NewProject()
        {
            // A new project has no file yet, so its first Save asks for one.
            saveLocation = null;
            events.GetEvent<NewProjectEvent>().Publish();
            Close.Invoke();
        }

        /// <summary>
        /// Unlike NewProject, this keeps saveLocation.
        /// </summary>
        private void NewProjectIfNone()
        {
            events.GetEvent<NewProjectIfNoneEvent>().Publish();
            Close.Invoke();
        }

        private void Save()
        {
            // Save and SaveAs call each other. Save without a path goes to SaveAs, which sets the
            // path and calls Save again. A cancelled dialog ends the chain without closing.
            if (saveLocation == null)
            {
                SaveAs();
                return;
            }

            IProject project = events.GetEvent<RequestProject>().Publish().Save();
            // TypeNameHandling.All writes a $type entry for each object, so interface-typed
            // members come back as their concrete types. Load uses the same setting.
            var settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };
            string serialProject = JsonConvert.SerializeObject(project, Formatting.Indented, settings);
            File.WriteAllText(saveLocation, serialProject);
            Close.Invoke();
        }

        private void SaveAs()
        {
            // OverwritePrompt asks before an existing file is replaced.
            var options = new SaveFileDialog { OverwritePrompt = true, Filter = "Aude Project Files|*.aude" };
            if (options.ShowDialog() != true)
                return;
            saveLocation = options.FileName;
            Save();
        }

        private void Load()
        {
            var options = new OpenFileDialog { CheckFileExists = true, Filter = "Aude Project Files|*.aude" };
            if (options.ShowDialog() != true)
                return;

            Project loaded;
            try
            {
                var json = File.ReadAllText(options.FileName);
                // The check runs on the raw JSON before deserializing, so a rejected $type ends in
                // the catch below before any object is built.
                EnsureProjectTypes(json);
                var settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.All };
                loaded = JsonConvert.DeserializeObject<Project>(json, settings);
            }
            catch (Exception e)
            {
                // A file that cannot be read or is not a project is reported, and the dialog
                // stays open with the save path unchanged.
                MessageBox.Show(e.Message, "Could not open the project");
                return;
            }
            // The path changes only after the file has parsed.
            saveLocation = options.FileName;

            events.GetEvent<LoadProjectEvent>().Publish(loaded);
            Close.Invoke();
        }

        private static void EnsureProjectTypes(string json)
        {
            // Scans every property named "$type" at any depth. Type.GetType with throwOnError
            // false returns null for a name it cannot resolve, and that name is rejected too.
            foreach (var property in JObject.Parse(json).Descendants().OfType<JProperty>().Where(p => p.Name == "$type"))
            {
                var type = Type.GetType((string)property.Value, false);
                if (type == null || !IsProjectType(type))
                    throw new JsonSerializationException($"Type '{property.Value}' is not expected in a project file.");
            }
        }

        /// <summary>
        /// Accepts arrays of accepted elements, primitives, enums, string, Guid, decimal, types
        /// whose namespace starts with "Aude", and enumerable types from
        /// System.Collections.Generic, with generic arguments checked recursively. For example,
        /// List of an Aude note type passes, but a dictionary holding a type from
        /// System.Diagnostics fails on that argument.
        /// </summary>
        private static bool IsProjectType(Type type)
        {
            if (type.IsArray)
                return IsProjectType(type.GetElementType());
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(Guid) || type == typeof(decimal))
                return true;

            var definition = type.IsGenericType ? type.GetGenericTypeDefinition() : type;
            var known = (definition.Namespace ?? string.Empty).StartsWith("Aude", StringComparison.Ordinal)
                || (definition.Namespace == "System.Collections.Generic" && typeof(System.Collections.IEnumerable).IsAssignableFrom(definition));
            return known && type.GetGenericArguments().All(IsProjectType);
        }
    }
}
