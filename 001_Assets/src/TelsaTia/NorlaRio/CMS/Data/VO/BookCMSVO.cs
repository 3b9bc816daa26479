/*
 * Carries one book's CMS settings (an ID, a featured flag and a discount), written to and read
 * from JSON under keys named like the fields.
 */
using Altetia.Data;
using System.Collections.Generic;

namespace TelsaTia.NorlaRio.CMS.Data.VO
{
	public class BookCMSVO : KAbstractDataVO
	{
		public BookCMSVO()
		{
			// Enables the Serialization helper that the property methods below use.
			OptInSerialization();
		}

		public string ID;
		public bool IsFeatured;
		public float Discount;
		public List<string> Libraries;

		public override void SerializeProperties()
		{
			base.SerializeProperties();
			Serialization.SerializeElement("ID", this.ID);
			Serialization.SerializeElement("IsFeatured", this.IsFeatured);
			Serialization.SerializeElement("Discount", this.Discount);
		}

		public override void DeserializeProperties()
		{
			base.DeserializeProperties();
			this.ID = Serialization.DeserializeElement<string>("ID");
			this.IsFeatured = Serialization.DeserializeElement<bool>("IsFeatured");
			this.Discount = Serialization.DeserializeElement<float>("Discount");
		}
	}
}
