/*
 * Describes one stored image file: its name relative to the AppPhotos folder, and the pixel size
 * needed to rebuild a texture from its raw bytes.
 */
using Altetia.Data;

namespace TelsaTia.NorlaRio.AppPhotos.Data
{
    public class ImageVO : KAbstractDataVO
    {
        public string Path;
        /// <summary>
        /// Width and Height must match the saved data, because LoadImage sizes the texture from
        /// them before loading the bytes.
        /// </summary>
        public int    Width;
        public int    Height;

        public ImageVO() : base()
        {
            OptInSerialization();
        }

        override public void SerializeProperties()
        {
            Serialization.SerializeElement("Path", Path);
            Serialization.SerializeElement("Width", Width);
            Serialization.SerializeElement("Height", Height);
        }

        override public void DeserializeProperties()
        {
            Path   = Serialization.DeserializeElement<string>("Path");
            Width  = Serialization.DeserializeElement<int>("Width");
            Height = Serialization.DeserializeElement<int>("Height");
        }
    }
}
