/*
 * Lets the user edit one game assignment: its name, its plugin, and the plugin's user-settable
 * properties. LoadAssignment picks the game and assignment from a "game;id" fragment. Setting
 * SelectedAssignment cascades into SelectedPlugin, whose setter rebuilds CustomProperties as
 * bindable editor objects. Those objects are filled from the assignment's stored values or, where
 * none match, from a fresh instance of the plugin type. SaveAssignment turns the editor objects
 * back into stored values, adds the assignment to the game's list if it is new, and raises
 * AssignmentDidChange. Game must be set before saving or deleting, since both go through its
 * AssignmentService.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using Corale.Colore.Core;
using GalaSoft.MvvmLight;
using NordeDor.Attributes;
using NordeDor.GameIntegration;
using NordeDor.Model;
using NordeDor.Model.Assignment;
using NordeDor.Model.Plugin;
using NordeDor.Types;

#endregion

namespace NordeDor.ViewModels.Games
{

    public class AssignmentEditViewModel : ViewModelBase
    {
        private ObservableCollection<KeyValuePair<string, string>> _availablePlugins = new ObservableCollection<KeyValuePair<string, string>>();
        private ICommand _resetCommand;
        private AssignmentData _selectedAssignment;
        private Plugin _selectedPlugin;

        private string _assignmentName;
        private readonly IGameIntegrationService _gameIntegrationService;

        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(Reset));

        /// <summary>
        /// Editor rows. Each key pairs the plugin property name, used as the storage key on save,
        /// with the display text from its UserPropertyAttribute, which is null when the attribute
        /// is absent. Each value is the bindable editor object for that property.
        /// </summary>
        private ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>> _customProperties = new ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>>();

        /// <summary>
        /// The game whose AssignmentService owns the edited assignment. It stays null until
        /// LoadAssignment finds a matching game key or a caller sets Game.
        /// </summary>
        private IGameIntegration _game = null;

        /// <summary>
        /// Removes the edited assignment from the game's list and raises AssignmentDidChange so
        /// listeners see the removal. The view model still holds it as SelectedAssignment
        /// afterward.
        /// </summary>
        public void DeleteAssignment()
        {
            Game.AssignmentService.Assignments.Remove(SelectedAssignment);
            Game.AssignmentService.AssignmentDidChange();
        }

        /// <summary>
        /// Copies the name and plugin from the editor. It then replaces the assignment's custom
        /// properties with a new collection rebuilt from CustomProperties, so any stored property
        /// without an editor row is dropped.
        /// </summary>
        public void SaveAssignment()
        {
            SelectedAssignment.Name = AssignmentName;
            SelectedAssignment.Plugin = SelectedPlugin;
            SelectedAssignment.CustomProperties = new CustomPropertiesCollection();
            foreach (var customProperty in CustomProperties)
            {
                // Collection and colour rows are matched by exact runtime type, while the number,
                // boolean and GameValue rows below use is checks.
                if (customProperty.Value.GetType() == typeof(ChangeAbleColor))
                {
                    ChangeAbleColor value = (ChangeAbleColor)customProperty.Value;
                    // Each ChangeAbleColor channel is cast to byte to build the stored Color, the
                    // reverse of the ChangeAbleColor made in LoadCustomProperties.
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, new Color((byte)value.R, (byte)value.G, (byte)value.B, (byte)value.A)));
                }
                if (customProperty.Value.GetType() == typeof(KeyBindingCollection))
                {
                    KeyBindingCollection value = (KeyBindingCollection)customProperty.Value;
                    KeyList list = new KeyList();
                    // Only ticked entries are kept, sorted by their 1-based Order, so the stored
                    // list reproduces the sequence the user chose.
                    List<Corale.Colore.Razer.Keyboard.Key> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    list.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, list));
                }
                if (customProperty.Value.GetType() == typeof(MouseSideBindingCollection))
                {
                    MouseSideBindingCollection value = (MouseSideBindingCollection)customProperty.Value;
                    MouseSideList list = new MouseSideList();
                    List<MouseSide> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    list.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, list));
                }
                if (customProperty.Value.GetType() == typeof(MousepadSideBindingCollection))
                {
                    MousepadSideBindingCollection value = (MousepadSideBindingCollection)customProperty.Value;
                    MousepadSideList list = new MousepadSideList();
                    List<MousepadSide> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    list.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, list));
                }
                // BindableInt carries the value as a double, matching the double-typed plugin
                // properties it was built from.
                if (customProperty.Value is BindableInt)
                {
                    Double value = ((BindableInt)customProperty.Value).Value;
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, value));
                }
                if (customProperty.Value is BindableBoolean)
                {
                    Boolean value = ((BindableBoolean)customProperty.Value).Value;
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, value));
                }
                if (customProperty.Value is GameValue)
                {
                    GameValue value = (GameValue)customProperty.Value;
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, value));
                }
            }
            // Empties the editor rows once they have been written back to the assignment.
            CustomProperties.Clear();
            // An assignment made by LoadAssignment's "new" branch is not yet in the game's list,
            // so it is added here on its first save. An existing one is left in place.
            if (!Game.AssignmentService.Assignments.Contains(SelectedAssignment))
            {
                Game.AssignmentService.Assignments.Add(SelectedAssignment);
            }
            Game.AssignmentService.AssignmentDidChange();
        }

        /// <summary>
        /// Reapplies the stored assignment, which reruns the SelectedAssignment setter. That
        /// reloads the plugin, name and editor rows from stored data and discards unsaved edits.
        /// </summary>
        private void Reset()
        {
            FromAssignment(SelectedAssignment);
        }

        /// <summary>
        /// Builds a fresh list of the 256 values 0 through 255 on each read.
        /// </summary>
        public List<int> ColorRange
        {
            get
            {
                List<int> retVal = new List<int>();
                for (int i = 0; i < 256; i++)
                {
                    retVal.Add(i);
                }
                return retVal;
            }
        }

        public AssignmentData SelectedAssignment
        {
            get
            {
                return _selectedAssignment;
            }
            set
            {
                // The field must be set before SelectedPlugin below, because LoadCustomProperties
                // reads this assignment's stored properties. The cascade runs even when Set
                // reports no change, which Reset relies on.
                Set("SelectedAssignment", ref _selectedAssignment, value);
                // A null assignment gives a null plugin and name, which leaves CustomProperties
                // empty.
                SelectedPlugin = value?.Plugin;
                AssignmentName = value?.Name;
            }
        }

        public string AssignmentName
        {
            get { return _assignmentName; }
            set { Set(() => AssignmentName, ref _assignmentName, value); }
        }

        public Plugin SelectedPlugin
        {
            get { return _selectedPlugin; }
            set
            {
                // Rows are rebuilt before the field changes. Every plugin change, including
                // picking the same plugin again, therefore discards unsaved edits and loads values
                // for the chosen plugin.
                LoadCustomProperties(value);
                Set("SelectedPlugin", ref _selectedPlugin, value);
            }
        }

        public ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>> CustomProperties
        {
            get { return _customProperties; }
            set { Set(ref _customProperties, value); }
        }

        /// <summary>
        /// Builds one editor row for each plugin custom property of a handled type: key,
        /// mousepad-side or mouse-side list, Color, GameValue, double or bool. Properties of other
        /// types get no row. A value is taken from the assignment's stored property of the same
        /// name when that value has the expected type, and otherwise from the default on a fresh
        /// plugin instance. SelectedAssignment must be set whenever value is non-null.
        /// </summary>
        public void LoadCustomProperties(Plugin value)
        {
            // A new collection is assigned first, so a null plugin leaves an empty, freshly
            // notified list.
            CustomProperties = new ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>>();
            if (value == null)
            {
                return;
            }
            // This plugin instance only supplies defaults for properties the assignment has not
            // stored. PluginType must therefore be constructible without arguments.
            object instance = Activator.CreateInstance(value.PluginType);

            foreach (var property in value.CustomProperties)
            {
                var userProperty = property.GetCustomAttributes<UserPropertyAttribute>().FirstOrDefault();



                if (property.PropertyType == typeof(KeyList))
                {
                    KeyList current;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is KeyList)
                    {
                        current = (KeyList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value;
                    }
                    else
                    {
                        current = (KeyList)property.GetValue(instance);
                    }
                    KeyBindingCollection bindings = new KeyBindingCollection();
                    // Every enum value gets a row, sorted by name so the list order is stable.
                    // Selection and order come from the current list.
                    foreach (var key in ((Corale.Colore.Razer.Keyboard.Key[])Enum.GetValues(typeof(Corale.Colore.Razer.Keyboard.Key))).OrderBy(a => a.ToString()))
                    {
                        // Order is the 1-based position in the stored list, and 0 when unticked.
                        // For a stored list [B, A], B gets Order 1 and A gets Order 2, and
                        // SaveAssignment writes them back as [B, A].
                        bool selected = current != null && current.Contains(key);
                        bindings.Add(new KeyBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? current.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), bindings));
                }
                // Same pattern as the key list, over MousepadSide values.
                if (property.PropertyType == typeof(MousepadSideList))
                {
                    MousepadSideList current;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is MousepadSideList)
                    {
                        current = (MousepadSideList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value;
                    }
                    else
                    {
                        current = (MousepadSideList)property.GetValue(instance);
                    }
                    MousepadSideBindingCollection bindings = new MousepadSideBindingCollection();
                    foreach (var key in ((MousepadSide[])Enum.GetValues(typeof(MousepadSide))).OrderBy(a => a.ToString()))
                    {
                        bool selected = current != null && current.Contains(key);
                        bindings.Add(new MousepadSideBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? current.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), bindings));
                }
                // Same pattern as the key list, over MouseSide values.
                if (property.PropertyType == typeof(MouseSideList))
                {
                    MouseSideList current;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is MouseSideList)
                    {
                        current = (MouseSideList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value;
                    }
                    else
                    {
                        current = (MouseSideList)property.GetValue(instance);
                    }
                    MouseSideBindingCollection bindings = new MouseSideBindingCollection();
                    foreach (var key in ((MouseSide[])Enum.GetValues(typeof(MouseSide))).OrderBy(a => a.ToString()))
                    {
                        bool selected = current != null && current.Contains(key);
                        bindings.Add(new MouseSideBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? current.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), bindings));
                }
                // The is check also screens out a missing stored entry, so the cast below never
                // sees null. In that case the plugin default is used instead.
                if (property.PropertyType == typeof(Color))
                {
                    Color current;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is Color)
                    {
                        current = (Color)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value;
                    }
                    else
                    {
                        current = (Color)property.GetValue(instance);
                    }
                    // The Color is edited as a ChangeAbleColor. SaveAssignment builds a new Color
                    // from it.
                    ChangeAbleColor changeAbleColor = new ChangeAbleColor(current.R, current.G, current.B, current.A);

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), changeAbleColor));
                }
                if (property.PropertyType == typeof(GameValue))
                {
                    GameValue current;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is GameValue)
                    {
                        // A stored GameValue goes through the GameValue constructor, and the new
                        // object becomes the editor row. A plugin default is used as returned.
                        current = new GameValue((GameValue)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value);
                    }
                    else
                    {
                        current = (GameValue)property.GetValue(instance);
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), current));
                }
                // Doubles are edited through BindableInt, which starts at 0 and is then replaced
                // by the stored or default value.
                if (property.PropertyType == typeof(double))
                {
                    BindableInt current = new BindableInt(0);
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is double)
                    {
                        current = new BindableInt((double)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value);
                    }
                    else
                    {
                        current = new BindableInt((double)property.GetValue(instance));
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), current));
                }
                // Bools are edited through BindableBoolean, which starts false and is then set
                // from the stored or default value.
                if (property.PropertyType == typeof(bool))
                {
                    BindableBoolean current = new BindableBoolean(false);
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value is bool)
                    {
                        current.Value = (bool)(SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == property.Name)?.Value);
                    }
                    else
                    {
                        current.Value = (bool)property.GetValue(instance);
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(property.Name, userProperty?.Display), current));
                }
            }
        }

        /// <summary>
        /// In the designer only, it previews the first assignment of the first game when one
        /// exists. At run time nothing is loaded until LoadAssignment runs.
        /// </summary>
        public AssignmentEditViewModel(IGameIntegrationService service)
        {
            _gameIntegrationService = service;


            if (IsInDesignModeStatic && service.Games.Count > 0)
            {
                if (service.Games.First().Value.AssignmentService.Assignments.Count > 0)
                {
                    FromAssignment(service.Games.First().Value.AssignmentService.Assignments[0]);
                }
            }
        }

        /// <summary>
        /// Goes through the SelectedAssignment setter so the plugin, name and editor rows all
        /// reload.
        /// </summary>
        public void FromAssignment(AssignmentData assignment)
        {
            SelectedAssignment = assignment;
        }

        /// <summary>
        /// Must be set before SaveAssignment or DeleteAssignment. LoadAssignment sets it from the
        /// fragment.
        /// </summary>
        public IGameIntegration Game
        {
            get { return _game; }
            set { Set(ref _game, value); }
        }

        /// <summary>
        /// Expects "gameKey;id", where id is "new" or an assignment's GetHashCode value as text. A
        /// fragment without exactly two parts, an unknown game key, or an id that no assignment
        /// matches clears SelectedAssignment. With an unknown key, Game keeps its previous value.
        /// </summary>
        public void LoadAssignment(string fragment)
        {
            AssignmentData assignment = null;
            var values = fragment.Split(';');
            if (values.Length == 2 && _gameIntegrationService.Games.ContainsKey(values[0]))
            {
                Game = _gameIntegrationService.Games[values[0]];
                if (values[1] == "new")
                {
                    // The new assignment is not added to the game's list until SaveAssignment.
                    // When the game has no plugins, its plugin is null and it gets no editor rows.
                    assignment = new AssignmentData
                    {
                        Plugin = Game.PluginService.Plugins.FirstOrDefault(),
                        Name = "(New)"
                    };
                }
                else
                {
                    // Assignments are matched by comparing each one's hash code as text with the
                    // id, so the caller must build the id from that same hash code.
                    assignment = Game.AssignmentService.Assignments.FirstOrDefault(a => a.GetHashCode().ToString() == values[1]);
                }
            }

            if (assignment != null)
            {
                FromAssignment(assignment);
            }
            else
            {
                SelectedAssignment = null;
            }
        }
    }
}
