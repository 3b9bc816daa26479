namespace Altetia.IAP {
    using Altetia.MiniJSON;
    using Altetia.Core;
    using Altetia.Data.Util;
    using Altetia.Security.Crypto;
    using Altetia.Util;
    using UnityEngine;
    using Debug = UnityEngine.Debug;

    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// A local store for transactions so that a validation service offline can accept the transactions when coming back online.
    /// It is noted that this is an extremely simple mechanism to store this, if higher grain stuff is needed a database will need to be built
    /// Just letting you know that here so a new solution isn't needed just a replacement engine
    /// </summary>
    public static class TransactionLocalStore {
        //Obfuscated storage key (even if you decompile the app, you have to know this constant to figure out what file it is writing to)
        private static readonly byte[] LOCAL_TRANSACTIONS_HASH_KEY = AESHasher.GetHashKey("<LOCAL_TRANSACTIONS_KEY>");

        /// <summary>
        /// Computed once when the class is first used.
        /// </summary>
        private static readonly string ROOT = Application.persistentDataPath + '/';
        private static readonly string PATH = "TDataQ3BE78.dat";	//what a lame file name


        private static string FullPath {get {return ROOT + PATH;}}


        /// <summary>
        /// Returns true with a null list when no file exists. Returns false with a null list when
        /// reading, decrypting or parsing fails. Callers must treat null as empty.
        /// </summary>
        public static bool Load(out List<IAPTransactionVO> transactions) {
            if (!File.Exists(FullPath)) {
                Debug.Log("[TransactionLocalStore] - Nothing to Load");
                transactions = null;
                return true;
            }

            try {
                var encryptedBytes = File.ReadAllBytes(FullPath);
                var decryptedBytes = AESHasher.Decrypt(LOCAL_TRANSACTIONS_HASH_KEY, encryptedBytes);
                var decryptedString = Encoding.UTF8.GetString(decryptedBytes);

                // A top-level JSON value that is not an array fails the cast and is reported as a
                // load failure.
                transactions = VOSerializationUtil.DeserializeListVO<IAPTransactionVO>((List<object>)Json.Deserialize(decryptedString));
            } catch (Exception ex) {
                Debug.LogError("[TransactionLocalStore] - Load Failed: " + ex.Message);

                transactions = null;
                return false;
            }

            Debug.Log(string.Format("[TransactionLocalStore] - Load Success, {0} transactions loaded", transactions.Count));
            return true;
        }


        /// <summary>
        /// Rewrites the whole file each time. Serialization and encryption run outside the try, so
        /// their exceptions reach the caller.
        /// </summary>
        private static bool Save(List<IAPTransactionVO> transactions) {
            var json = Json.Serialize(VOSerializationUtil.SerializeListVO(transactions));
            var encryptedBytes = AESHasher.Encrypt(LOCAL_TRANSACTIONS_HASH_KEY, Encoding.UTF8.GetBytes(json));

            try {
                FileUtil.CreateFileIfNotExist(FullPath);
                File.WriteAllBytes(FullPath, encryptedBytes);
            } catch (System.Exception e) {
                Debug.LogError("[TransactionLocalStore] - Save Failed: " + e.Message);
                return false;
            }

            Debug.Log(string.Format("[TransactionLocalStore] - Save Success, {0} transactions saved", transactions.Count));
            return true;
        }


        /// <summary>
        /// An infrequent method that load, manipulates the list and saves it back
        /// </summary>
        public static bool UpdateOrAdd(IAPTransactionVO transaction) {
            List<IAPTransactionVO> transactions;
            // Stopping on a failed load keeps an unreadable file from being overwritten by a list
            // holding only the new entry.
            if (!Load(out transactions)) { return false; }


            if (transactions == null) { transactions = new List<IAPTransactionVO>(); }
            // One record is kept per ID, so a later status replaces an earlier one. For example,
            // Purchased then Refunded for the same ID leaves only Refunded.
            int index = transactions.FindIndex(t => t.ID == transaction.ID);

            //Update or Add a transaction
            if (index >= 0) {
                Debug.Log("[TransactionLocalStore] - Updated: " + transaction.ToString());
                transactions[index] = transaction;
            } else {
                Debug.Log("[TransactionLocalStore] - Added: " + transaction.ToString());
                transactions.Add(transaction);
            }


            return Save(transactions);
        }


        /// <summary>
        /// Returns true when there is no file to delete.
        /// </summary>
        public static bool Clear() {
            if (!File.Exists(FullPath)) {
                Debug.Log("[TransactionLocalStore] - Clear Not Required");
                return true;
            }

            try {
                File.Delete(FullPath);
            } catch (Exception ex) {
                Debug.LogError("[TransactionLocalStore] - Clear Failed: " + ex.Message);
                return false;
            }

            Debug.Log("[TransactionLocalStore] - Clear Success");
            return true;
        }
    }
}
