/*
 * Keeps the list of owned books in one encrypted file under Application.persistentDataPath. Save
 * turns the list into JSON through the private VO, encrypts it with AESHasher and overwrites the
 * file, and Load reverses those steps. AddUnique does a full load, change and save on every call,
 * and Clear deletes the file, after which Load reports success with no list. Nothing is cached
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;

using Altetia.Data;
using Altetia.Security.Crypto;
using Altetia.Util;

using TelsaTia.NorlaRio.Book.Data;


public static class BookOwnershipLocalStore
{

	/// <summary>
	/// The same key bytes encrypt in Save and decrypt in Load, so changing them means existing
	/// files can no longer be loaded.
	/// </summary>
	private static readonly byte[]		LOCAL_BOOK_OWNERSHIP_HASH_KEY = AESHasher.GetHashKey("LOCAL_STORE_KEY_PLACEHOLDER");

	private static readonly string		ROOT = Application.persistentDataPath + '/';
	private static readonly string		PATH = "BODataQ4BC79.dat";

	
	/// <summary>
	/// Sets the file's layout: a version string plus the books as their integer enum values, so
	/// renumbering BookID changes what saved files mean.
	/// </summary>
	private class BookOwnershipStoreVO : KAbstractDataVO
	{
		private const string				CURRENT_VERSION = "1.0";
		
		public List<BookID>			OwnedBooks;

		public BookOwnershipStoreVO() : base()
		{
			OptInSerialization();
		}
		
		public static BookOwnershipStoreVO CreateEmpty()
		{
			return new BookOwnershipStoreVO {OwnedBooks = new List<BookID>() };
		}
		
		public override void SerializeProperties()
		{
			//Base
			base.SerializeProperties();

			Serialization.SerializeElement("Version", CURRENT_VERSION);
			Serialization.SerializeList<int>("OwnedBooks", OwnedBooks.ConvertAll(id => (int)id));
		}
		
		public override void DeserializeProperties()
		{
			//Base
			base.DeserializeProperties();
			
			//Decode Data
			string loadedVersion = Serialization.DeserializeElement<string>("Version");
			if (loadedVersion != CURRENT_VERSION)
			{
				// Load catches this and returns false, and AddUnique then stops before saving, so
				// a file of any other version is never overwritten by AddUnique.
				throw new NotImplementedException(string.Format("Convertsion from version {0} to {1} is not implemented!", loadedVersion, CURRENT_VERSION));
			}
			
			OwnedBooks = Serialization.DeserializeList<int>("OwnedBooks").ConvertAll(id => (BookID)id);
		}
	}
	
	

	private static string FullPath { get { return ROOT + PATH; } }
	

	/// <summary>
	/// Returns true with null when no file exists, true with the list on success, and false with
	/// null when reading, decrypting or parsing throws; callers treat null as an empty list.
	/// </summary>
	public static bool Load(out List<BookID> ownedBooks)
	{
		if (!File.Exists(FullPath))
		{
			Debug.Log("BookOwnershipLocalStore - Nothing to Load");
			ownedBooks = null;
			return true;
		}

		try
		{
			byte[] content = File.ReadAllBytes(FullPath);
			string data = Encoding.UTF8.GetString(AESHasher.Decrypt(LOCAL_BOOK_OWNERSHIP_HASH_KEY, content));
			BookOwnershipStoreVO vo = new BookOwnershipStoreVO();
			vo.Serialization.DeserializeFromJSONString(data);
			ownedBooks = vo.OwnedBooks;
		}
		catch (Exception e)
		{
			Debug.LogError("BookOwnershipLocalStore - Load Failed: " + e.Message);
			ownedBooks = null;
			return false;
		}

		Debug.Log(string.Format("BookOwnershipLocalStore - Load Success, {0} ownedbooks loaded", ownedBooks.Count));
		return true;
	}

	private static bool Save(List<BookID> ownedBooks)
	{
		BookOwnershipStoreVO vo = new BookOwnershipStoreVO();
		vo.OwnedBooks = ownedBooks;
		
		// Only the file steps are inside the try, so an exception from serializing or encrypting
		// reaches the caller instead of returning false; ownedBooks must not be null because
		// SerializeProperties calls ConvertAll on it.
		string balmFileJson = vo.Serialization.SerializeToJSONString();
		byte[] encryptedBalmFileJson = AESHasher.Encrypt(LOCAL_BOOK_OWNERSHIP_HASH_KEY, Encoding.UTF8.GetBytes(balmFileJson));
		
		try
		{
			FileUtil.CreateFileIfNotExist(FullPath);
			File.WriteAllBytes(FullPath, encryptedBalmFileJson);
		}
		catch (Exception e)
		{
			Debug.LogError("BookOwnershipLocalStore - Save Failed: " + e.Message);
			return false;
		}

		Debug.Log(string.Format("BookOwnershipLocalStore - Save Success, {0} owned books saved", vo.OwnedBooks.Count));
		return true;
	}

	/// <summary>
	/// Example: with [A] stored, AddUnique(A) logs and returns true without writing, while
	/// AddUnique(B) saves [A, B]. A failed Load returns false before anything is written.
	/// </summary>
	public static bool AddUnique(BookID id)
	{
		List<BookID> loadedBooks;
		if (!Load(out loadedBooks))
			return false;

		if (loadedBooks == null)
			loadedBooks = new List<BookID>();

		if (loadedBooks.Contains(id))
		{
			Debug.Log("BookOwnershipLocalStore - Already Owned. Skipping save: " + Enum.GetName(typeof(BookID), id));
			return true;
		}
		else
		{
			Debug.Log("BookOwnershipLocalStore - Added: " + Enum.GetName(typeof(BookID), id));
		}
		
		loadedBooks.Add(id);

		return Save(loadedBooks);
	}

	public static bool Clear()
	{
		if (!File.Exists(FullPath))
		{
			Debug.Log("BookOwnershipLocalStore - Clear Not Required");
			return true;
		}

		try
		{
			File.Delete(FullPath);
		}
		catch (Exception e)
		{
			Debug.LogError("BookOwnershipLocalStore - Clear Failed: " + e.Message);
			return false;
		}

		Debug.Log("BookOwnershipLocalStore - Clear Success");
		return true;
	}
}
