/*
 * A purchase transaction record holding an ID and a purchase state, saved through the base class's
 * element serialization. Saving writes a version string, the ID and the state as an int. Loading
 * treats a missing version as the current one and throws for any other version.
 */
using Altetia.Data;
using System;
using UnityEngine;

namespace Altetia.IAP
{
	public class IAPTransactionVO :  KAbstractDataVO
	{
		const string CURRENT_VERSION="1.0";
		public IAPTransactionVO ()
		{
			// Called in the constructor so every instance is set up for serialization.
			OptInSerialization();
		}

		public string ID{
			get;set;
		}

		public IAPPurchaseTransactionStatus State{
			get;set;
		}

		protected override void DisposeSelf ()
		{
			base.DisposeSelf ();
		}

		public override void SerializeProperties ()
		{
			base.SerializeProperties ();
			Serialization.SerializeElement("Version",CURRENT_VERSION);
			Serialization.SerializeElement("ID",ID);
			// The enum is stored as its int value, so reordering or renumbering
			// IAPPurchaseTransactionStatus changes how saved records load.
			Serialization.SerializeElement("State",(int)State);
		}

		public override void DeserializeProperties ()
		{
			base.DeserializeProperties ();
			string version = Serialization.DeserializeElement<string>("Version");
			// Data without a Version element is read as version 1.0.
			if (string.IsNullOrEmpty(version))
			{
				version = CURRENT_VERSION;
			}
			// Any stored version other than 1.0 throws instead of loading.
			if (version != CURRENT_VERSION)
			{
				throw new NotImplementedException(string.Format("Convertsion from version {0} to {1} is not implemented!", version, CURRENT_VERSION));
			}
			ID=Serialization.DeserializeElement<string>("ID");
			State=(IAPPurchaseTransactionStatus)Serialization.DeserializeElement<int>("State");
		}

		public override string ToString ()
		{
			return string.Format ("[IAPTransactionVO: ID={0}, State={1}]", ID, State);
		}


	}
}
