/*
 * Carries an RGBA color between the backend and Unity: it is built from a Color or converted back
 * to one, decoded from four float fields r, g, b and a, and always reported valid.
 */
using UnityEngine;

public class BackendColor : IValidatable, IDecodable, IVersioned
{
  public float r;
  public float g;
  public float b;
  public float a;

  public BackendColor()
  {
  }

  public BackendColor(Color c)
  {
    r = c.r;
    g = c.g;
    b = c.b;
    a = c.a;
  }

  void IDecodable.Decode(NetworkDecoder decoder)
  {
    r = decoder.ReadFloat("r");
    g = decoder.ReadFloat("g");
    b = decoder.ReadFloat("b");
    a = decoder.ReadFloat("a");
  }

  bool IValidatable.Valid()
  {
    return true;
  }

  bool IVersioned.IsVersioned(out int version)
  {
    version = 1;
    return true;
  }

  public Color ToColor() {
    return new Color(r, g, b, a);
  }
}
