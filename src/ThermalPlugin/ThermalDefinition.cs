/*
 * Presents the plug-in to the Smart Client: a fixed id and name, and a list of view-item plug-ins
 * that Init fills with one ThermalViewItemPlugin and Close empties. The host reads
 * ViewItemPlugins[0] right after Init, so that read finds nothing before Init or after Close.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using VideoOS.Platform;
using VideoOS.Platform.Client;

namespace Thermal
{
    public class ThermalDefinition : PluginDefinition
    {
        /// <summary>
        /// The test site's configitem is written with this id as its plugin and the next one as its
        /// kind.
        /// </summary>
        internal static Guid ThermalPluginId = new Guid("5b1c3a2e-7d4f-4e8a-9c61-0f2d8b7a4e11");
        internal static Guid ThermalKind = new Guid("5b1c3a2e-7d4f-4e8a-9c61-0f2d8b7a4e12");
        internal static Guid ThermalViewItemPluginId = new Guid("5b1c3a2e-7d4f-4e8a-9c61-0f2d8b7a4e13");

        // No art exists for the tree node: a blank placeholder
        internal static Image TreeNodeImage = new Bitmap(16, 16);

        private List<ViewItemPlugin> _viewItemPlugins = new List<ViewItemPlugin>();

        public override Guid Id
        {
            get { return ThermalPluginId; }
        }

        public override string Name
        {
            get { return "Zalnoro Thermal"; }
        }

        public override void Init()
        {
            _viewItemPlugins.Add(new ThermalViewItemPlugin());
        }

        public override void Close()
        {
            _viewItemPlugins.Clear();
        }

        public override List<ViewItemPlugin> ViewItemPlugins
        {
            get { return _viewItemPlugins; }
        }
    }
}
