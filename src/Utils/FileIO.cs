/*
 * Thin file helpers for the persistent data folder and for XML documents. Each public method calls
 * a private Platform method that passes its result back through a ref parameter, which keeps the
 * file-system calls in one region. Failures are reported rather than thrown: Delete and SaveXml
 * return true on error, and LoadXml returns null.
 */
using System;
using System.Xml;
using System.IO;
using UnityEngine;

namespace LongStory.Utils
{
    public static class FileIO
    {
        #region Properties
        public static string PersistentDataPath
        {
            get
            {
                string dataPath = string.Empty;
                PlatformPersistentDataPath(ref dataPath);

                // A slash is appended, so callers can add a file name directly.
                return dataPath + "/";
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Call this before writing into the persistent data folder.
        /// </summary>
        public static void Initialize()
        {
            PlatformInitialize();
        }

        public static bool Exists(string in_path)
        {
            bool exists = false;
            PlatformExists(in_path, ref exists);

            return exists;
        }

        public static bool Delete(string in_path)
        {
            bool error = false;
            PlatformDelete(in_path, ref error);

            return error;
        }

        #endregion

        #region XML

        /// <summary>
        /// Returns true when saving failed. The starting value of true is always overwritten by the
        /// platform call.
        /// </summary>
        public static bool SaveXml(XmlDocument in_document, string in_path)
        {
            bool error = true;
            PlatformSaveXml(in_document, in_path, ref error);
            
			if (error)
			{
				Debug.Log("Failed to save an XML document at " + in_path);
			}

            return error;
        }

        public static XmlDocument LoadXml(string in_path)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver set, external DTDs and entities that the file refers to are not
            // fetched during loading.
            document.XmlResolver = null;
            PlatformLoadXml(in_path, ref document);

			if (document == null)
			{
				Debug.Log("Failed to load an XML document at " + in_path);
			}

            return document;
        }

        #endregion

        #region Platform

        private static void PlatformExists(string in_path, ref bool out_exists)
        {
            out_exists = File.Exists(in_path);
        }

        private static void PlatformDelete(string in_path, ref bool out_error)
        {
            out_error = false;

            try
            {
                File.Delete(in_path);
            }
            catch
            {
                // Any exception, such as a missing folder or denied access, becomes the error
                // flag. File.Delete does not throw when the file is simply absent.
                out_error = true;
            }
        }

        /// <summary>
        /// Makes the persistent data folder, if it is not there yet.
        /// </summary>
        private static void PlatformInitialize()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
        }

        private static void PlatformPersistentDataPath(ref string out_dataPath)
        {
            out_dataPath = Application.persistentDataPath;
        }

        private static void PlatformLoadXml(string in_path, ref XmlDocument out_document)
        {
            try
            {
                out_document.Load(in_path);
            }
            catch (Exception exception)
            {
                // Any load failure, such as a missing file or malformed XML, discards the partly
                // loaded document and logs the exception. The null result is how LoadXml signals
                // failure.
                out_document = null;
                Debug.LogException(exception);
              
            }
        }

        private static void PlatformSaveXml(XmlDocument in_document, string in_path, ref bool out_error)
        {
            out_error = false;

            try
            {
                in_document.Save(in_path);
            }
            catch
            {
                out_error = true;
            }
        }

        #endregion
    }
}
