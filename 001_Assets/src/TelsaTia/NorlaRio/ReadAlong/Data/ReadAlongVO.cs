/*
 * Holds read-along data: the audio clip plus its timed lines in a linked list. AddLine appends in
 * call order without sorting, while deserialization sorts by StartTime, so loaded lines are
 * ascending. Audio is not serialized.
 */
using Altetia.Data;
using System.Collections.Generic;
using UnityEngine;

using Lines = System.Collections.Generic.LinkedList<TelsaTia.NorlaRio.ReadAlong.Data.LineVO>;

namespace TelsaTia.NorlaRio.ReadAlong.Data
{
    public class ReadAlongVO : KAbstractDataVO
    {
		public AudioClip Audio { get; set; }
        public Lines Lines { get; private set; }

        public ReadAlongVO()
            : base()
        {
            OptInSerialization();
            Lines = new Lines();
        }

        public override void SerializeProperties()
        {
            List<LineVO> serializableLines = new List<LineVO>(Lines);
            Serialization.SerializeListVO<LineVO>("Lines", serializableLines);
        }

        public override void DeserializeProperties()
        {
            List<LineVO> serializedLines = Serialization.DeserializeListVO<LineVO>("Lines");
            // ReadAlongTextControl's forward search depends on this ascending order.
            serializedLines.Sort((x, y) => { return x.StartTime.CompareTo(y.StartTime); });
            // This replaces the list object, so references to the old Lines no longer track this
            // instance.
            Lines = new Lines(serializedLines);
        }

        public void AddLine(float startTime, string text)
        {
            Lines.AddLast(new LineVO() { StartTime = startTime, Text = text });
        }

        public void Clear()
        {
            Lines.Clear();
        }
    }
}
