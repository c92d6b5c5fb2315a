using UnityEngine;
using System;
using System.Runtime.Serialization;

// A faster, local representation of an auto-generated string-based identifier.
// Can be used as a key in a Dictionary instead of a potentially longer string. 
// Can also be used by Unity Editor for tracking dependencies on remotely-defined
// strings.
[Serializable]
public class AlphanumericIdentifier : ISerializable
{
	/// <summary>
	/// Read-only after construction, so the hash code stays stable while used as a dictionary key.
	/// </summary>
	[SerializeField]
	protected readonly string m_Id = null;

	public AlphanumericIdentifier(string id)
	{
		m_Id = id;
	}

	public AlphanumericIdentifier(SerializationInfo info, StreamingContext context)
	{
		m_Id = info.GetString("Id");
	}

	public virtual void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		info.AddValue("Id", m_Id);
	}

	/// <summary>
	/// Only the empty string counts; a null ID is not empty here, use IsNullOrEmpty for both.
	/// </summary>
	public bool IsEmpty
	{
		get { return m_Id == string.Empty; }
	}

	public static bool IsNullOrEmpty(AlphanumericIdentifier id)
	{
		return id == null || id.m_Id == null || id.IsEmpty;
	}

	public override string ToString()
	{
		return m_Id;
	}

	/// <summary>
	/// Delegates to the == operator, which compares the ID strings ordinally.
	/// </summary>
	public override bool Equals(object obj)
	{
		if (obj == null)
			return false;

		AlphanumericIdentifier identifier = obj as AlphanumericIdentifier;

		if (identifier == null)
			return false;
		else
			return identifier == this;
	}

	/// <summary>
	/// Throws if the ID is null, so null-ID instances cannot be dictionary keys.
	/// </summary>
	public override int GetHashCode()
	{
		return m_Id.GetHashCode();
	}

	/// <summary>
	/// Case-sensitive, so IDs differing only in case give different CRCs.
	/// </summary>
	public uint ComputeCRC()
	{
		return CRCGen.CRCFromCaseSensitiveString(
			m_Id
			);
	}

	public static bool operator ==(AlphanumericIdentifier a, AlphanumericIdentifier b)
	{
		// Reference check first also makes two null operands equal.
		if (System.Object.ReferenceEquals(a, b))
			return true;

		// Cast to object so this does not recurse into this operator.
		if (((object)a == null) || ((object)b == null))
			return false;

		return a.m_Id == b.m_Id;
	}

	public static bool operator !=(AlphanumericIdentifier a, AlphanumericIdentifier b)
	{
		return !(a == b);
	}
}
