/*
 * Holds every stored photo keyed by its id and serialises them as one "Photos" dictionary entry.
 * Photos stays null until it is deserialised or assigned by AppPhotoManager.
 */
using System.Collections.Generic;
using Altetia.Data;

namespace TelsaTia.NorlaRio.AppPhotos.Data
{
    public class AppPhotoManifestVO : KAbstractDataVO
    {
        public Dictionary<string, AppPhotoVO> Photos;

        public AppPhotoManifestVO() : base() 
        {
            OptInSerialization();
        }

        override public void SerializeProperties()
        {
            Serialization.SerializeDictionaryVO("Photos", Photos);
        }

        override public void DeserializeProperties()
        {
            Photos = Serialization.DeserializeDictionaryVO<AppPhotoVO>("Photos");
        }
    }
}
