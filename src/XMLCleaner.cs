/*
 * Deletes a save's plain and _versioned XML files from the document root, logging debugProductName
 * for each missing file.
 */
using UnityEngine;

public class XMLCleaner{
	
	public static void DeleteXMLData(string xmlbasefile, string debugProductName){
		if (System.IO.File.Exists(CrossPlatformManager.DocumentRoot()+xmlbasefile+".xml"))
			System.IO.File.Delete(CrossPlatformManager.DocumentRoot()+xmlbasefile+".xml");
		else
			Debug.Log ("No "+debugProductName+" data is found, can't delete");
		
		// Checked separately, so either file is deleted even if the other is absent.
		if (System.IO.File.Exists(CrossPlatformManager.DocumentRoot()+xmlbasefile+"_versioned.xml"))
			System.IO.File.Delete(CrossPlatformManager.DocumentRoot()+xmlbasefile+"_versioned.xml");
		else
			Debug.Log ("No versioned "+debugProductName+" data is found, can't delete");
	}
}
