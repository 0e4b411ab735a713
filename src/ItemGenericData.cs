public class ItemGenericData {
	
	public string categoryIndex;	// category indexate
	public string itemIndex;		// item indexate
	
	public string name;					// specified locale to show var: name
	public string description;			// specified locale to show var: bio

	public string assetPath;
	public string thumbnailPath;
	
	/// <summary>
	/// The stored name is a language key that is resolved in the given sheet.
	/// </summary>
	public string getLocalizedName(string sheetName){
		return Language.Get(name,sheetName);
	}
	
}
