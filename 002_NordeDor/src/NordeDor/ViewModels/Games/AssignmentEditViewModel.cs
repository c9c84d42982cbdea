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
        private readonly IGameIntegrationService GameIntegrationService;

        public ICommand ResetCommand => _resetCommand ?? (_resetCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand(Reset));

        private ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>> _customProperties = new ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>>();

        private IGameIntegration _game = null;

        public void DeleteAssignment()
        {
            Game.AssignmentService.Assignments.Remove(SelectedAssignment);
            Game.AssignmentService.AssignmentDidChange();
        }

        public void SaveAssignment()
        {
            SelectedAssignment.Name = AssignmentName;
            SelectedAssignment.Plugin = SelectedPlugin;
            SelectedAssignment.CustomProperties = new CustomPropertiesCollection();
            foreach (var customProperty in CustomProperties)
            {
                if (customProperty.Value.GetType() == typeof(ChangeAbleColor))
                {
                    ChangeAbleColor value = (ChangeAbleColor)customProperty.Value;
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, new Color((byte)value.R, (byte)value.G, (byte)value.B, (byte)value.A)));
                }
                if (customProperty.Value.GetType() == typeof(KeyBindingCollection))
                {
                    KeyBindingCollection value = (KeyBindingCollection)customProperty.Value;
                    KeyList kl = new KeyList();
                    List<Corale.Colore.Razer.Keyboard.Key> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    kl.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, kl));
                }
                if (customProperty.Value.GetType() == typeof(MouseSideBindingCollection))
                {
                    MouseSideBindingCollection value = (MouseSideBindingCollection)customProperty.Value;
                    MouseSideList kl = new MouseSideList();
                    List<MouseSide> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    kl.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, kl));
                }
                if (customProperty.Value.GetType() == typeof(MousepadSideBindingCollection))
                {
                    MousepadSideBindingCollection value = (MousepadSideBindingCollection)customProperty.Value;
                    MousepadSideList kl = new MousepadSideList();
                    List<MousepadSide> keys = value.Where(a => a.IsSelected).OrderBy(a => a.Order).Select(a => a.Key).ToList();
                    kl.AddRange(keys);
                    SelectedAssignment.CustomProperties.Add(new CustomProperty<object>(customProperty.Key.Key, kl));
                }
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
            CustomProperties.Clear();
            if (!Game.AssignmentService.Assignments.Contains(SelectedAssignment))
            {
                Game.AssignmentService.Assignments.Add(SelectedAssignment);
            }
            Game.AssignmentService.AssignmentDidChange();
        }

        private void Reset()
        {
            FromAssignment(SelectedAssignment);
        }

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
                Set("SelectedAssignment", ref _selectedAssignment, value);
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
                LoadCustomProperties(value);
                Set("SelectedPlugin", ref _selectedPlugin, value);
            }
        }

        public ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>> CustomProperties
        {
            get { return _customProperties; }
            set { Set(ref _customProperties, value); }
        }

        public void LoadCustomProperties(Plugin value)
        {
            CustomProperties = new ObservableCollection<KeyValuePair<KeyValuePair<string, string>, object>>();
            if (value == null)
            {
                return;
            }
            object instance = Activator.CreateInstance(value.PluginType);

            foreach (var plugin in value.CustomProperties)
            {
                var userPropertyAttributes = plugin.GetCustomAttributes<UserPropertyAttribute>().FirstOrDefault();



                if (plugin.PropertyType == typeof(KeyList))
                {
                    KeyList value1;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is KeyList)
                    {
                        value1 = (KeyList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value;
                    }
                    else
                    {
                        value1 = (KeyList)plugin.GetValue(instance);
                    }
                    KeyBindingCollection keyBindingCollection = new KeyBindingCollection();
                    foreach (var key in ((Corale.Colore.Razer.Keyboard.Key[])Enum.GetValues(typeof(Corale.Colore.Razer.Keyboard.Key))).OrderBy(a => a.ToString()))
                    {
                        bool selected = value1 != null && value1.Contains(key);
                        keyBindingCollection.Add(new KeyBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? value1.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), keyBindingCollection));
                }
                if (plugin.PropertyType == typeof(MousepadSideList))
                {
                    MousepadSideList value1;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is MousepadSideList)
                    {
                        value1 = (MousepadSideList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value;
                    }
                    else
                    {
                        value1 = (MousepadSideList)plugin.GetValue(instance);
                    }
                    MousepadSideBindingCollection keyBindingCollection = new MousepadSideBindingCollection();
                    foreach (var key in ((MousepadSide[])Enum.GetValues(typeof(MousepadSide))).OrderBy(a => a.ToString()))
                    {
                        bool selected = value1 != null && value1.Contains(key);
                        keyBindingCollection.Add(new MousepadSideBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? value1.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), keyBindingCollection));
                }
                if (plugin.PropertyType == typeof(MouseSideList))
                {
                    MouseSideList value1;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is MouseSideList)
                    {
                        value1 = (MouseSideList)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value;
                    }
                    else
                    {
                        value1 = (MouseSideList)plugin.GetValue(instance);
                    }
                    MouseSideBindingCollection keyBindingCollection = new MouseSideBindingCollection();
                    foreach (var key in ((MouseSide[])Enum.GetValues(typeof(MouseSide))).OrderBy(a => a.ToString()))
                    {
                        bool selected = value1 != null && value1.Contains(key);
                        keyBindingCollection.Add(new MouseSideBindings
                        {
                            Key = key,
                            IsSelected = selected,
                            Order = selected ? value1.IndexOf(key) + 1 : 0
                        });
                    }
                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), keyBindingCollection));
                }
                if (plugin.PropertyType == typeof(Color))
                {
                    Color value1;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is Color)
                    {
                        value1 = (Color)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value;
                    }
                    else
                    {
                        value1 = (Color)plugin.GetValue(instance);
                    }
                    ChangeAbleColor changeAbleColor = new ChangeAbleColor(value1.R, value1.G, value1.B, value1.A);

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), changeAbleColor));
                }
                if (plugin.PropertyType == typeof(GameValue))
                {
                    GameValue value1;
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is GameValue)
                    {
                        value1 = new GameValue((GameValue)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value);
                    }
                    else
                    {
                        value1 = (GameValue)plugin.GetValue(instance);
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), value1));
                }
                if (plugin.PropertyType == typeof(double))
                {
                    BindableInt value1 = new BindableInt(0);
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is double)
                    {
                        value1 = new BindableInt((double)SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value);
                    }
                    else
                    {
                        value1 = new BindableInt((double)plugin.GetValue(instance));
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), value1));
                }
                if (plugin.PropertyType == typeof(bool))
                {
                    BindableBoolean value1 = new BindableBoolean(false);
                    if (SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value is bool)
                    {
                        value1.Value = (bool)(SelectedAssignment.CustomProperties?.FirstOrDefault(a => a.Key == plugin.Name)?.Value);
                    }
                    else
                    {
                        value1.Value = (bool)plugin.GetValue(instance);
                    }

                    CustomProperties.Add(
                    new KeyValuePair<KeyValuePair<string, string>, object>(new KeyValuePair<string, string>(plugin.Name, userPropertyAttributes?.Display), value1));
                }
            }
        }

        public AssignmentEditViewModel(IGameIntegrationService service)
        {
            GameIntegrationService = service;


            if (IsInDesignModeStatic && service.Games.Count > 0)
            {
                if (service.Games.First().Value.AssignmentService.Assignments.Count > 0)
                {
                    FromAssignment(service.Games.First().Value.AssignmentService.Assignments[0]);
                }
            }
        }

        public void FromAssignment(AssignmentData assignment)
        {
            SelectedAssignment = assignment;
        }

        public IGameIntegration Game
        {
            get { return _game; }
            set { Set(ref _game, value); }
        }

        public void LoadAssignment(string fragment)
        {
            AssignmentData assignment = null;
            var values = fragment.Split(';');
            if (values.Length == 2 && GameIntegrationService.Games.ContainsKey(values[0]))
            {
                Game = GameIntegrationService.Games[values[0]];
                if (values[1] == "new")
                {
                    assignment = new AssignmentData
                    {
                        Plugin = Game.PluginService.Plugins.FirstOrDefault(),
                        Name = "(New)"
                    };
                }
                else
                {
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
