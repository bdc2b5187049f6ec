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
        private Guid _someid;
        private string _someName;
        private List<Item> _configItems;

        public ThermalViewItemManager() : base("ThermalViewItemManager")
        {
        }

        public override void PropertiesLoaded()
        {
            String selectedguidStr = GetProperty("SelectedGUID");

            _configItems = VideoOS.Platform.Configuration.Instance.GetItemConfigurations(ThermalDefinition.ThermalPluginId, null, ThermalDefinition.ThermalKind);

            if ((selectedguidStr != null) && (_configItems != null))
            {
                SomeId = new Guid(selectedguidStr);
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

        public Guid SomeId
        {
            get { return _someid; }
            set
            {
                _someid = value;
                SetProperty("SelectedGUID", _someid.ToString());
                if (_configItems != null)
                {
                    foreach (Item item in _configItems)
                    {
                        if (item.FQID.ObjectId == _someid)
                        {
                            SomeName = item.Name;
                        }
                    }
                }
                SaveProperties();
            }
        }

        public string SomeName
        {
            get { return _someName; }
            set
            {
                _someName = value;
            }
        }

        internal void SaveAllProperties()
        {
            SaveProperties();
        }

    }
}
