using UnityEngine;

/// <summary>
/// A mutable data structure aggregating the multi-player-multi-person data elements needed during a multi-player game
/// </summary>
/// <remarks>
/// Different than 'BackendPlayer' which is primarily set at setup time for a match.
/// @see IEncodable, IDecodable, IValidatable</remarks>
public class BackendPlayerMutableValue : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned
{
    public int Score;

#region Public Methods

    public BackendPlayerMutableValue()
	{
	}
	
#endregion Public Methods
	
#region IEncodable

    /// <summary>
    /// <see cref="IEncodable.Encode"/>
    /// </summary>
    public void Encode(NetworkEncoder encoder)
	{
		encoder.Write("score", Score);
    }

#endregion // IEncodable
	
#region IDecodable

    /// <summary>
    /// <see cref="IDecodable.Decode"/>
    /// </summary>
    public void Decode(NetworkDecoder decoder)
    {
		Score = decoder.ReadInt("score");
	}
#endregion

#region public

    /// <summary>
    /// Produces a deep clone of the object
    /// </summary>
    public BackendPlayerMutableValue Clone()
    {
        // Score is the only state, so this copy is complete.
        return new BackendPlayerMutableValue() { Score = Score};
    }
#endregion

    /// <summary>
    /// <see cref="IVersioned.IsVersioned"/>
    /// </summary>
    public bool IsVersioned(out int version)
    {
        version = -1;
        return false;
    }

    /// <summary>
    /// <see cref="IValidatable.Valid"/>
    /// </summary>
    public bool Valid()
    {

        // Negative scores are rejected; zero is valid.
        bool valid = 0 <= Score;

        Debug.Assert(valid);

        return valid;
    }
}
