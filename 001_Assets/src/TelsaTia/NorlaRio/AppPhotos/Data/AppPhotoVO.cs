/*
 * One stored photo: its id, its creation time, and ImageVO records for the full image and its
 * thumbnail, each serialised under its own key.
 */
using Altetia.Data;
using System;

namespace TelsaTia.NorlaRio.AppPhotos.Data
{
    public class AppPhotoVO : KAbstractDataVO
    {
        public string   Id;
        public DateTime DateCreated;
        public ImageVO  Image;
        public ImageVO  Thumb;
        
        public AppPhotoVO() : base()
        {
            OptInSerialization();            
        }

        override public void SerializeProperties()
        {
            // These key strings pair with the ones read in DeserializeProperties and with the JSON
            // already written to disk.
            Serialization.SerializeElement("Id",          Id);
            Serialization.SerializeElement("DateCreated", DateCreated);
            Serialization.SerializeElementVO("Image",     Image);
            Serialization.SerializeElementVO("Thumb",     Thumb);
        }

        override public void DeserializeProperties()
        {
            Id          = Serialization.DeserializeElement<string>("Id");
            DateCreated = Serialization.DeserializeElement<DateTime>("DateCreated");
            Image       = Serialization.DeserializeElementVO<ImageVO>("Image");
            Thumb       = Serialization.DeserializeElementVO<ImageVO>("Thumb");
        }
    }
}
