using System.Collections.Generic;

/// A page/category in the store.
public class BackendStorePage : IValidatable, IDecodable, IVersioned
{
	/// List of pages, categories or products.
	public List<BackendStoreElement> Elements;

	/// Name of the page.
	public string Name = string.Empty;

	/// Page binding
	public string PagePathName = string.Empty;

	/// Decode a blob received from the server.
	void IDecodable.Decode(NetworkDecoder decoder)
	{
		// Elements are decoded before the name; PagePathName is not part of the blob and is set
		// afterwards through SetPagePathName.
		BackendStoreElement[] elements = decoder.ReadArray<BackendStoreElement>("elements");
		Elements = new List<BackendStoreElement>(elements);
		Name = decoder.ReadString("name");
	}

	/// Ensure the integrity of this page.
	bool IValidatable.Valid()
	{
		return true;
	}

	/// The current version.
	bool IVersioned.IsVersioned(out int version)
	{
		version = 1;
		return true;
	}

	public void SetPagePathName(string pagePath)
	{
		PagePathName = pagePath;
	}
}
