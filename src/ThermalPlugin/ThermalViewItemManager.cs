/*
 * Keeps the settings of one thermal view item. When the stored properties load, PropertiesLoaded
 * reads the saved "SelectedGUID" text and fetches this plugin's configuration items of the thermal
 * kind. If both are present, it restores the selection through the SelectedConfigItemId setter.
 * That setter stores the id back as a property, looks up the matching item's name and saves the
 * properties. GenerateViewItemUserControl passes this manager to the user control, so the control
 * reads ConfigItems and the selection from here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VideoOS.Platform.Client;
using VideoOS.Platform;
using VideoOS.Platform.Messaging;
using VideoOS.Platform.Util; 

namespace Thermal
{
    public class ThermalViewItemManager : ViewItemManager
    {
        private Guid _selectedConfigItemId;
        private string _selectedConfigItemName;
        private List<Item> _configItems;

        public ThermalViewItemManager() : base("ThermalViewItemManager")
        {
        }

        public override void PropertiesLoaded()
        {
            String selectedguidStr = GetProperty("SelectedGUID");

            // The items must load before the selection is restored, because the
            // SelectedConfigItemId setter looks up the item name in this list.
            _configItems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(ThermalDefinition.ThermalPluginId, null, ThermalDefinition.ThermalKind);

            // With no saved GUID, the id stays Guid.Empty and the name stays null; a saved string
            // that is not a valid GUID makes the Guid constructor throw FormatException.
            if ((selectedguidStr != null) && (_configItems != null))
            {
                SelectedConfigItemId = new Guid(selectedguidStr);
            }
        }

        public override ViewItemUserControl GenerateViewItemUserControl()
        {
            return new ThermalViewItemUserControl(this);
        }

        public List<Item> ConfigItems
        {
            get { return _configItems; }
        }

        public Guid SelectedConfigItemId
        {
            get { return _selectedConfigItemId; }
            set
            {
                _selectedConfigItemId = value;
                SetProperty("SelectedGUID", _selectedConfigItemId.ToString());
                if (_configItems != null)
                {
                    // The loop does not stop at the first match, so if two items share an id the
                    // last one's name wins; if none match, the name keeps its previous value.
                    foreach (Item item in _configItems)
                    {
                        if (item.FQID.ObjectId == _selectedConfigItemId)
                        {
                            SelectedConfigItemName = item.Name;
                        }
                    }
                }
                // Every assignment saves, including the restore done while the properties load.
                SaveProperties();
            }
        }

        public string SelectedConfigItemName
        {
            get { return _selectedConfigItemName; }
            set
            {
                _selectedConfigItemName = value;
            }
        }

        internal void SaveAllProperties()
        {
            SaveProperties();
        }

    }
}
