using UnityEngine;
using System.IO;

/// <summary>
/// The file layout is a Base64 string shifted by a Caesar offset from the filename's CRC; inside is
/// the header JSON, the definition length and bytes, then the mode as an int.
/// </summary>
public class GameDataBundle
{
    public byte[] RawDefinitionData;
	public readonly BackendGameHeader Header;
	public readonly GameModeEnum Mode;

    public GameDataBundle(byte[] definition, BackendGameHeader header, GameModeEnum gameModeEnum)
    {
        RawDefinitionData = definition;
		Header = header;
		Mode = gameModeEnum;
    }

    public GameDataBundle(GameDefinition definition, BackendGameHeader header, GameModeEnum gameModeEnum)
    {
        RawDefinitionData = definition.ToByteArray(null);
		Header = header;
		Mode = gameModeEnum;
    }

    // Incredibly light obfuscation, but will keep most people out of our files.
    public static GameDataBundle LoadFromFile(string filename)
    {
        // Grab a number between -32768 and 32767 based on the filename
        short ceasarOffset = (short)CRCGen.CRCFromCaseSensitiveString(filename);

        // Negate it to make it reversable
        ceasarOffset *= -1;

        string encryptedData = File.ReadAllText(filename);

        // Reverse the encryption - first the funny caesar, then the base 64.
        string decryptedData = Encryption.Caesar(encryptedData, ceasarOffset);

		byte[] allData = System.Convert.FromBase64String(decryptedData);
        MemoryStream stream = new MemoryStream(allData);
        BinaryReader reader = new BinaryReader(stream);

        // Read in the header
        string headerJson = reader.ReadString();

        var jsonReaderResultObject = JsonFx.Json.JsonReader.Deserialize<System.Collections.Generic.Dictionary<string, object>>(headerJson);
        JsonDecoder headerReader = new JsonDecoder(jsonReaderResultObject);
		BackendGameHeader header = new BackendGameHeader();
		header.Decode(headerReader);

		// Ensure it's valid
		if (header.Valid() == false)
		{
			return null;
		}

        // Read in the game definition
        int len = reader.ReadInt32();
        byte[] definition = reader.ReadBytes(len);

		// The mode is cast without a range check, so any int read here becomes an enum value.
		GameModeEnum gameModeEnum = (GameModeEnum) reader.ReadInt32();

        return new GameDataBundle(definition, header, gameModeEnum);
    }

	public static void WriteToFile(string filename, GameDataBundle bundle)
    {
        // Write in binary, to an array
        MemoryStream stream = new MemoryStream();
        // Disposing the writer closes the stream, but GetBuffer still works on a closed
        // MemoryStream.
        using (BinaryWriter writer = new BinaryWriter(stream))
        {
            // The header will be written with a regular JSON encoder/decoder setup
            var jsonResultObject = new System.Collections.Generic.Dictionary<string, object>();
            JsonEncoder encoder = new JsonEncoder( jsonResultObject );
			bundle.Header.Encode(encoder, false);
            string headerJson = JsonFx.Json.JsonWriter.Serialize(jsonResultObject);;
            writer.Write(headerJson);

            // The game header's going to be written in binary - length then data.
            writer.Write(bundle.RawDefinitionData.Length);
            writer.Write(bundle.RawDefinitionData);

			// Write the specific game mode the file was saved for. More complex modes like asynchronous games
			// optionally load files from the device's file system to thus need to ensure they only mess around
			// with the correct type of files for their game mode.
			writer.Write((int)bundle.Mode);
        }

        // The encryption will be simple - grab a number between -32768 and 32767 based on the filename of the file.
        // This will be the basis for the ceasar cipher our format will be encrypted with.
        short ceasarOffset = (short)CRCGen.CRCFromCaseSensitiveString(filename);

        // GetBuffer returns the whole internal buffer, which may be larger than the data written,
        // so trailing zero bytes can be encoded after the mode field.
        string unicodeData = System.Convert.ToBase64String(stream.GetBuffer());
		string encryptedData = Encryption.Caesar(unicodeData, ceasarOffset);

        // Write the data to the file.
        File.WriteAllText(filename, encryptedData);
    }
}
