/*
 * Decodes the standard backend response that carries game data. After the shared fields it
 * extracts the game blob as bytes and any achievement rewards, recording ParsingFailed or
 * WrongVersion through SetError instead of throwing.
 */
using System;
using System.Linq;


// The standard response that a backend will provide for all game data
public class BackendGameResponse : BackendGameResponseBase
{
  public byte[] Blob;
  public BackendAchievementRewards AchievementRewards;

  public BackendGameResponse(string responseText, BackendError error) : base(responseText, error, 2)
  {
    if(Success && (null != this.Payload)) {
      JsonDecoder jsonDecoder = new JsonDecoder(this.Payload);
      this.Decode(jsonDecoder);  // Calls IDecodable.Decode(NetworkDecoder)
    }
  }

  public override void Decode(NetworkDecoder decoder)
  {
    base.Decode(decoder);

    if(((IValidatable)this).Valid()) {
      if(null != this.GameHeader) {
        if(((IValidatable)this.GameHeader).Valid()) {
          if(this.GameHeader.HasCompatibleBlobVersion) {
            string blob = decoder.ReadString("game_data");
            // Blobs flagged as possibly bloated may arrive percent-encoded; the escapes for slash,
            // plus and equals mark that case, and the text is URL-decoded before Base64 decoding.
            if(null != blob && this.GameHeader.MightHaveBloatedBlob) {
              if( blob.Contains("%2F") ||
                  blob.Contains("%2B") ||
                  blob.Contains("%3D") ) {
                blob = HTTP.URL.Decode( blob );
              }
            }
            // A missing or malformed blob leaves Blob null and sets ParsingFailed.
            try {
              this.Blob = System.Convert.FromBase64String(blob);
            } catch (FormatException) {
              SetError(BackendError.ParsingFailed, null);
            } catch (ArgumentNullException) {
              SetError(BackendError.ParsingFailed, null);
            }
          } else {
            SetError(BackendError.WrongVersion, null);
          }
        } else {
          SetError(BackendError.ParsingFailed, null);
        }
      }
      // Rewards are read even when there is no game header; invalid rewards are dropped to null
      // and set ParsingFailed.
      this.AchievementRewards = decoder.Read<BackendAchievementRewards>("achievement_rewards");
      if (null != this.AchievementRewards && false == ((IValidatable)this.AchievementRewards).Valid()) {
        this.AchievementRewards = null;
        SetError(BackendError.ParsingFailed, null);
      }
    } else {
      SetError(BackendError.ParsingFailed, null);
    }
  }
}
