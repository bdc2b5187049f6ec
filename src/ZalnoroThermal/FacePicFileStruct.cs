/*
 * Holds one face-picture record: index, text attributes, picture file name, alert flag and
 * temperature unit.
 */
using CSharpPlayerDemo;

namespace Thermal
{
    internal struct FacePicFileStruct
    {
        public uint iIndex;
        public string Sex;
        public string Age;
        public string Temp;
        public string Mask;
        public string PicFileName;

        public bool Alert { get; internal set; }

        public EnumAttrTemUnit TempUnit { get; internal set; }
    }
}
