/*
 * Registers the thermal view item with the client: a fixed id, a toolbox icon and a display name.
 * It makes a new ThermalViewItemManager for each view item placed, and that manager then builds
 * the user control. Init and Close do nothing.
 */
using System;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace Thermal
{
    public class ThermalViewItemPlugin : ViewItemPlugin
    {
        public ThermalViewItemPlugin()
        {
        }

        public override void Init()
        {
        }

        public override void Close()
        {

        }

        public override Guid Id
        {
            get { return ThermalDefinition.ThermalViewItemPluginId; }
        }

        // Icon used in toolbox (for the thermal view item)
        public override Image Icon
        {
            get { return ThermalDefinition.TreeNodeImage; }
        }

        public override string Name
        {
            get { return "Zalnoro Thermal"; }
        }

        public override ViewItemManager GenerateViewItemManager()
        {
            return new ThermalViewItemManager();
        }
    }
}
