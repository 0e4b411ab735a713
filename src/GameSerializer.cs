/*
 * Saves objects as XML wrapped in a versioned envelope and loads them back. On save, the existing
 * file is first copied to a "_backup" sibling. The object is then serialized to a string in memory
 * and optionally encrypted. That string goes to
 * ServerSyncController.UpdateVersionedSaveWithNewData, which returns a version-stamped
 * VersionedSave, and the envelope is written over the target file. If serialization or the
 * envelope write fails, the backup is copied back. Loading reads the whole file, optionally
 * decrypts it and parses it with a reader that rejects DTDs, returning default(T) instead of
 * throwing on any failure. Saving does nothing unless GameData.IsHostPlayer is true.
 */
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using UnityEngine;
using System.Text;
public class GameSerializer {
	#region Serialization
    /// <summary>
    /// Saves with encryption turned off.
    /// </summary>
    public static void SerializeObject<T>(T pObject, string filePath)
    {
        SerializeObject<T>(pObject, filePath, false);
    }

	/// <summary>
	/// Serialize an object into an XML file
	/// </summary>
	/// <typeparam name="T"></typeparam>
	/// <param name="pObject">Object to serialize. Must be strongly typed</param>
	/// <param name="filePath">File path to serialize object to.</param>
    public static void SerializeObject<T>(T pObject, string filePath, bool useEncryption)
    {
        // A guest player doesn't need to serialize anything
        if (!GameData.IsHostPlayer)
        {
            Debug.LogWarning("Not hosting player, ignore serialization");
            return;
        }

        Debug.Log("Serializing :" + filePath);
        // Any exception not handled by an inner block is logged here, so SerializeObject never
        // throws to its caller.
        try
        {

            try
            {
                // Backup the old file first
                string backupFilePath = filePath + "_backup";
                // The old backup is deleted first because File.Copy without the overwrite flag
                // throws when the destination already exists.
                if (File.Exists(backupFilePath))
                {
                    File.Delete(backupFilePath);
                }

                if (File.Exists(filePath))
                {
                    File.Copy(filePath, backupFilePath);
                }
            }
            catch ( Exception eBackupFile)
            {
                // A failed backup is only logged. Saving continues without a fresh backup.
                Debug.LogWarning("Error at backuping file: " + eBackupFile.Message);
            }


            string xmlContent = string.Empty;

            // Try serializing first, to ensure a successful serializing.
            try
            {
                // Mapping the empty prefix to the empty namespace stops the serializer from adding
                // its default xsi and xsd declarations. OmitXmlDeclaration drops the <?xml ...?>
                // header, so the payload is bare element XML.
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;

                // Serializing into a StringWriter leaves the target file untouched until the whole
                // object has serialized.
                using (StringWriter textWriter = new StringWriter())
                {
                    using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                    {
                        xmlSerializer.Serialize(xmlWriter, pObject, ns);
                    }

                    // Read after the XmlWriter's using block has closed, so the writer has flushed
                    // everything into the StringWriter.
                    xmlContent = textWriter.ToString();
                }


            }
            catch (Exception eXml) {
                Debug.LogWarning("Error at serializing: " + eXml.Message);
                FlurryController.LogEvent("Error at serializing object", "message", eXml.Message);

                ReplaceSaveFromBackupFile(filePath);
                return;
            }

            try
            {
                if (useEncryption)
                {
                    xmlContent = SecurityUtils.Encrypt(xmlContent);
                }
				
				// A null or empty encryption result stops the save before anything is versioned or
				// written, so the existing file stays as it was.
				if ( xmlContent == null || xmlContent == string.Empty )
				{
					Debug.LogWarning( "Wrong output at encrypting: " + filePath);
					FlurryController.LogEvent("Wrong output at encrypting", "file", filePath);
					
					return;
				}
            }
            catch (Exception eEncrypt) {
                Debug.LogWarning("Error at encrypting: " + eEncrypt.Message);
                FlurryController.LogEvent("Error at encrypting", "message", eEncrypt.Message);
                return;
            }

            // turn the file path into a relative path for editor checking
            string serverFilePath = filePath;
            // The key passed on is the path relative to the document root. With root "/docs/" and
            // path "/docs/playerData_versioned.xml", the key becomes "playerData_versioned.xml",
            // which matches the names that GetInstanceFromVersionedSave and
            // MarkVersionedSaveAsDirty prefix with DocumentRoot(). Replace removes every
            // occurrence of the root string, not only a leading one.
            if (CrossPlatformManager.DocumentRoot() != string.Empty)
            {
                serverFilePath = filePath.Replace(CrossPlatformManager.DocumentRoot(), string.Empty);
            }
			
            // This increments the in-memory version in ServerSyncController.LocalSaves before the
            // file is written, so that version has already advanced even if the write below fails.
            VersionedSave versionedSave = ServerSyncController.UpdateVersionedSaveWithNewData(serverFilePath, xmlContent);
			// The call returns null for a guest player, and then the file is left unwritten.
			if ( versionedSave == null )
			{
				Debug.LogWarning("Error at updating save version: " + serverFilePath);
				FlurryController.LogEvent("Error at updating save version:", "file", filePath);
				
				return;
			}
			
            try
            {
                XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
                ns.Add("", "");
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(VersionedSave));

                XmlWriterSettings settings = new XmlWriterSettings();
                settings.OmitXmlDeclaration = true;

                // StreamWriter(path) truncates the existing file, which is why the backup taken
                // earlier is restored if serializing the envelope throws.
                using (StreamWriter textWriter = new StreamWriter(filePath))
                {
                    // Encoding.UTF8 => BOM preambles at the beginning of xmlContent
                    using (XmlWriter xmlWriter = XmlWriter.Create(textWriter, settings))
                    {
                        xmlSerializer.Serialize(xmlWriter, versionedSave, ns);
                    }
                }
            }
            catch (Exception eVerSave) {
                Debug.LogWarning("Error at serializing versioned save: " + eVerSave.Message);
                FlurryController.LogEvent("Error at serializing versioned save", "message", eVerSave.Message);

                ReplaceSaveFromBackupFile(filePath);
                return;
            }

        }
        catch (Exception eSerializeObject) {
            Debug.LogWarning("Error at serializing object from xml: " + eSerializeObject.Message);
            FlurryController.LogEvent("Error at SerializeObject", "message", eSerializeObject.Message);
        }
    }

    // to replace the save with its backup file, if anything failed during saving.
    static void ReplaceSaveFromBackupFile(string filePath)
    {
        string backupFilePath = filePath + "_backup";
        try
        {
            // Both files must exist. Copy with overwrite set to true then replaces the save in
            // place with the backup.
            if (File.Exists(backupFilePath) && File.Exists(filePath))
            {

                FlurryController.LogEvent("Replace Save From Backup", "path", filePath);
                File.Copy(backupFilePath, filePath, true);
            }

        }
        catch (Exception ebck) {
            Debug.Log("Error at replacing save from backup file: " + ebck);
            FlurryController.LogEvent("Error at replacing save from backup file", "message", ebck.Message);
		}
    }
	#endregion

    #region Deserialization
    /// <summary>
    /// Deserialize an xml file into defined object
    /// </summary>
    /// <typeparam name="T">The type of data being deserialized</typeparam>
    /// <param name="filePath">file path to serialized xml file</param>
    /// <returns></returns>
    /// 
    public static T DeserializeObject<T>(string filePath) {
        return DeserializeObject<T>(filePath, false);
    }
    /// <summary>
    /// Deserialize an xml file into defined object
    /// </summary>
    /// <typeparam name="T">The type of data being deserialized</typeparam>
    /// <param name="filePath">file path to serialized xml file</param>
    /// <returns></returns>
    public static T DeserializeObject<T>(string filePath, bool useEncryption){

        return DeserializeObject<T>(filePath, useEncryption, false);
    }

    /// <summary>
    /// Every failure gives default(T): an unreadable file, a failed decryption, empty content, a
    /// parse error or a null result.
    /// </summary>
    public static T DeserializeObject<T>(string filePath, bool useEncryption, bool useBackUpIfFailed)
    {
        string dataToDeserialize = string.Empty;
        byte[] characters = null;


        try
        {
            // Reading, decrypting and UTF-8 encoding share one try block, so an exception in any
            // of them leaves characters null.
            using (StreamReader reader = new StreamReader(filePath))
            {
                dataToDeserialize = reader.ReadToEnd();

                if (useEncryption)
                {
                    dataToDeserialize = SecurityUtils.Decrypt(dataToDeserialize);
                }

                // The text is re-encoded as UTF-8 bytes so the XmlReader can work on a byte
                // stream. UTF8Encoding.GetBytes emits no byte-order mark.
                characters = StringToUTF8ByteArray(dataToDeserialize);
            }
        }
        catch (Exception eReadFile) {
            Debug.Log("Error at reading file: " + eReadFile.Message);
            FlurryController.LogEvent("Error at reading save file", "message", eReadFile.Message);
        }

        // Strings that cannot be parsed and serialized will throw an exception if attempted
        if (characters == null || characters.Length == 0) {
            // An empty file also ends here, because it produces a zero-length array.
            return default(T);
        }

        try
        {
            XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
            using (MemoryStream memoryStream = new MemoryStream(characters))
            using (XmlReader xmlReader = CreateSafeXmlReader(memoryStream))
            {
                T serializableObject = (T)xmlSerializer.Deserialize(xmlReader);
                if (serializableObject != null)
                {
                    return serializableObject;
                }
                else
                {
					Debug.Log("Error at deserializing") ;
                    return default(T);
                }
            }
        }
        catch (Exception eDeserialzeObject) {
            Debug.Log("Error at deserializing object: " + filePath + ": " + eDeserialzeObject.Message);
            FlurryController.LogEvent("Error at Deserializing xml", "message", eDeserialzeObject.Message);
            return default(T);
        }
	}

    /// <summary>
    /// Parses XML held in a string, using the same reader settings. It has no try block, so parse
    /// errors throw to the caller, and GetInstanceFromVersionedSave catches them there.
    /// </summary>
    public static T DeserializeObject2<T>(string data)
    {
        MemoryStream  ms = new MemoryStream(StringToUTF8ByteArray(data));
        XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
        return (T)xmlSerializer.Deserialize(CreateSafeXmlReader(ms));
    }
    #endregion

    #region Utilities
    private static string UTF8ByteArrayToString(byte[] characters)
    {

        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetString(characters);
    }

    private static byte[] StringToUTF8ByteArray(string pXmlString)
    {
        UTF8Encoding encoding = new UTF8Encoding();
        return encoding.GetBytes(pXmlString);
    }

    /// <summary>
    /// ProhibitDtd makes reading throw on any document that contains a DOCTYPE. A null XmlResolver
    /// stops external resources from being resolved. DeserializeObject turns such a throw into
    /// default(T).
    /// </summary>
    private static XmlReader CreateSafeXmlReader(Stream stream)
    {
        XmlReaderSettings settings = new XmlReaderSettings();
        settings.ProhibitDtd = true;
        settings.XmlResolver = null;
        return XmlReader.Create(stream, settings);
    }
    #endregion
	
	
}
