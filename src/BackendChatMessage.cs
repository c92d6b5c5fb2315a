/*
 * Decodes one chat message sent in a game: sender account, game id, text and creation time.
 */
using System;


internal class BackendChatMessage : IValidatable, IDecodable, IVersioned
{
  internal AccountId AccountId;
  internal GameId GameId;
  internal string Message;
  internal DateTimeOffset Timestamp;

  public BackendChatMessage()
  {
  }

  internal BackendChatMessage(AccountId accountId, GameId gameId, string message, DateTimeOffset timestamp)
  {
    this.AccountId = accountId;
    this.GameId = gameId;
    this.Message = message;
    this.Timestamp = timestamp;
  }

  public void Decode(NetworkDecoder decoder)
  {
    int BlobVersion = decoder.ReadVersion();
    // Versions 1 and -1 are read alike; any other version leaves every field unchanged.
    switch(BlobVersion) {
    case 1:
    case -1:
      this.AccountId = new AccountId(decoder.ReadString("sender_id"));
      this.GameId = new GameId(decoder.ReadString("game_id"));
      this.Message = decoder.ReadString("message");
      // An unparseable time leaves Timestamp at the default DateTimeOffset.
      DateTimeOffset.TryParse(decoder.ReadString("created_at"), out this.Timestamp);
      break;
    }
  }

  public bool IsVersioned(out int version)
  {
    version = -1;
    return false;
  }

  public bool Valid()
  {
    // An empty message passes; only null fields fail.
    bool isValid = null != this.AccountId && null != this.GameId && null != this.Message;
    return isValid;
  }
}
