/*
 * Represents one timed read-along entry: the text shown and the audio time in seconds at which it
 * starts. It opts into serialization and writes and reads both fields under the keys "Text" and
 * "StartTime".
 */
using Altetia.Data;

namespace TelsaTia.NorlaRio.ReadAlong.Data
{
    public class LineVO : KAbstractDataVO
	{
		public string Text;
		public float StartTime;

        public LineVO()
            : base()
        {
            OptInSerialization();
        }

        protected override void DisposeSelf()
        {
            base.DisposeSelf();
        }

        public override void SerializeProperties()
        {
            base.SerializeProperties();

            // The key names here must match those in DeserializeProperties.
            Serialization.SerializeElement("Text", Text);
            Serialization.SerializeElement("StartTime", StartTime);
        }

        public override void DeserializeProperties()
        {
            base.DeserializeProperties();

            Text = Serialization.DeserializeElement<string>("Text");
            StartTime = Serialization.DeserializeElement<float>("StartTime");
        }
    }
}
