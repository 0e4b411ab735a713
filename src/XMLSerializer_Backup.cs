/*
 * Writes objects as XML files with a one-step backup and reads them back with a fallback. A save
 * copies the current file to path_backup, serializes, rereads the text, optionally encrypts it and
 * rewrites the file. A failure in any step copies the backup back over the file. A load reads the
 * file, optionally decrypts it and parses it. An empty read or an InvalidOperationException can
 * switch to the backup, which is then copied over the main file.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;

public class XMLSerializer_Backup
{
    /// <summary>
    /// The short overloads turn encryption off unless it is asked for.
    /// </summary>
    public static void SerializeObject<T>(T pObject, string filePath)
    {
        SerializeObject<T>(pObject, filePath, false);
    }

    public static void SerializeObject<T>(T pObject, string filePath, bool useEncryption)
    {
        SerializeObject<T>(pObject, filePath, useEncryption, true);
    }

    public static void SerializeObject<T>(T pObject, string filePath, bool useEncryption, bool saveBackup)
    {
        try
        {
           
            try
            {
                string filePathBackup = filePath + "_backup";

                // The old backup is deleted first, because File.Copy without overwrite throws when
                // the target exists.
                if (File.Exists(filePathBackup))
                {
                    File.Delete(filePathBackup);
                }

                // On the first save there is no file yet, so no backup is made.
                if (File.Exists(filePath))
                {
                    File.Copy(filePath, filePathBackup);
                }
            }
            catch (Exception e)
            {
                // A failed backup is only logged, and the save still goes ahead.
                UnityEngine.Debug.Log("Error at backuping file: " + e.Message);
            }

            try
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
                using (TextWriter writer = new StreamWriter(filePath))
                {
                    xmlSerializer.Serialize(writer, pObject);
                }

            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error at serializing: " + e.Message);
                FlurryController.LogEvent("Error at serializing object", "message", e.Message);
                // The failed write may have truncated the file, so the previous contents come back
                // from the backup.
                ReplaceSaveFromBackupFile(filePath);
                return;
            }

            // Plain XML is written first and then reread, so the file briefly holds it unencrypted
            // until the rewrite below.
            string data = string.Empty;
            try
            {
                using (StreamReader reader = File.OpenText(filePath))
                {
                    data = reader.ReadToEnd();
                }

                if (useEncryption)
                {
                    data = SecurityUtils.Encrypt(data);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error at encrypting: " + e.Message);
                FlurryController.LogEvent("Error at reading file and encrypting", "message", e.Message);
                ReplaceSaveFromBackupFile(filePath);
                return;
            }
            try
            {
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    writer.WriteLine(data);
                }
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log("Error at writing encrypted file: " + e.Message);
                FlurryController.LogEvent("Error at writing encrypted file", "message", e.Message);

                ReplaceSaveFromBackupFile(filePath);
                return;
            }
        }
        catch (Exception e)
        {

            UnityEngine.Debug.Log("Error at serializing object from xml: " + e.Message);

            FlurryController.LogEvent("Error at SerializeObject", "message", e.Message);
        }
    }

    private static void ReplaceSaveFromBackupFile(string filePath)
    {
        string filePathBackup = filePath + "_backup";

        try
        {
            // Restores only when both files exist, so a missing main file is never created from
            // the backup.
            if (!File.Exists(filePathBackup) || !File.Exists(filePath))
            {
                return;
            }

            File.Copy(filePathBackup, filePath, true);
        }
        catch (Exception e)
        {

            UnityEngine.Debug.Log("Error at replacing save from backup file: " + e);

            FlurryController.LogEvent("Error at replacing save from backup file", "message", e.Message);
        }
    }

    public static T DeserializeObject<T>(string filePath)
    {
        return DeserializeObject<T>(filePath, false);
    }

    public static T DeserializeObject<T>(string filePath, bool useEncryption)
    {
        return DeserializeObject<T>(filePath, useEncryption, false);
    }

    public static T DeserializeObject<T>(string filePath, bool useEncryption, bool useBackUpIfFailed)
    {
        // A read or decrypt failure leaves byteData null, which leads to the backup branch below.
        string data = string.Empty;
        byte[] byteData = null;
        try
        {
            using (StreamReader reader = new StreamReader(filePath))
            {
                data = reader.ReadToEnd();

                if (useEncryption)
                {
                    data = SecurityUtils.Decrypt(data);
                }

                byteData = StringToUTF8ByteArray(data);
            }
        }
        catch (Exception e)
        {

            UnityEngine.Debug.Log("Error at reading file: " + e.Message);

            FlurryController.LogEvent("Error at reading save file", "message", e.Message);

        }

        if (byteData == null || byteData.Length == 0)
        {
            if (useBackUpIfFailed)
            {
                string backupFilePath = filePath + "_backup";
                // The recursive call passes false, so at most one fallback level is tried. A
                // failing backup yields default(T).
                T outPut = DeserializeObject<T>(backupFilePath, useEncryption, false);

                // The backup is loaded before it is copied over the main file, so the returned
                // object comes from the backup even if the copy fails.
                ReplaceSaveFromBackupFile(filePath);

                FlurryController.LogEvent("Use Backup Save", "Data Type", typeof(T).ToString());

                return outPut;
            }

            return default(T);
        }

        try
        {
            XmlSerializer serializer = new XmlSerializer(typeof(T));

            using (MemoryStream memoryStream = new MemoryStream(byteData))
            {
                XmlReaderSettings readerSettings = new XmlReaderSettings();
                // With no resolver, external references in the document are not resolved.
                readerSettings.XmlResolver = null;

                using (XmlReader xmlReader = XmlReader.Create(memoryStream, readerSettings))
                {
                    T output = (T)serializer.Deserialize(xmlReader);

                    // A document that deserializes to null is treated as a failure and gives
                    // default(T).
                    if (output != null)
                        return output;
                    else
                    {
                        UnityEngine.Debug.Log("Error at deserializing");
                        return default(T);
                    }
                }
            }
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Error at deserializing object: " + e.Message);
            FlurryController.LogEvent("Error at Deserializing xml", "message", e.Message);

            // XmlSerializer reports malformed XML as InvalidOperationException. Only that type
            // takes the backup route, and any other exception is thrown on to the caller.
            if (e is System.InvalidOperationException)
            {
                if (useBackUpIfFailed)
                {
                    string backupFilePath = filePath + "_backup";
                    T outPut = DeserializeObject<T>(backupFilePath, useEncryption, false);

                    ReplaceSaveFromBackupFile(filePath);

                    FlurryController.LogEvent("Use Backup Save", "Data Type", typeof(T).ToString());
                    return outPut;
                }
                return default(T);
            }
            else
            {
                throw e;
            }
        }
    }

    /// <summary>
    /// Parses a string already in memory, with no file, decryption or backup. Errors reach the
    /// caller.
    /// </summary>
    public static T DeserializeObject2<T>(string data)
    {
        MemoryStream memoryStream = new MemoryStream(StringToUTF8ByteArray(data));
        XmlSerializer serializer = new XmlSerializer(typeof(T));

        XmlReaderSettings readerSettings = new XmlReaderSettings();
        readerSettings.XmlResolver = null;

        return (T)serializer.Deserialize(XmlReader.Create(memoryStream, readerSettings));
    }

    private static string UTF8ByteArrayToString(byte[] characters)
    {

        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetString(characters);

    }

    private static Byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }

}
