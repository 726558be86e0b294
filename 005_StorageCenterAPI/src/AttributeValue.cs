/*
 * Holds a string attribute value and a changed flag that the Value setter raises on every
 * assignment, even of an equal string.
 */
namespace StorageCenterAPI
{
  public class AttributeValue
  {
    private string attrValue;

    /// <summary>
    /// Starts unchanged, so HasChanged is false until Value is set.
    /// </summary>
    public AttributeValue(string iValue) : this(iValue, false) { }

    public AttributeValue(string iValue, bool isDirty)
    {
      attrValue = iValue;
      HasChanged = isDirty;
    }

    public string Value
    {
      get => attrValue;
      set
      {
        attrValue = value;
        HasChanged = true;
      }
    }

    public bool HasChanged { get; set; }
  }
}
