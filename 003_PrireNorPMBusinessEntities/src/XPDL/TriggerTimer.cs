using ExpressionType = PrireNor.PM.BusinessEntities.XPDL22.ExpressionType;
namespace PrireNor.PM.BusinessEntities.XPDL {
/// <summary>
/// The xpdl element TriggerTimer.
/// </summary>
[System.Xml.Serialization.XmlRoot(IsNullable=false)]
public class TriggerTimer
{

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.TimeDate">TimeDate</seealso>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.TimeCycle">TimeCycle</seealso>
    [System.Xml.Serialization.XmlElement("TimeCycle", typeof(ExpressionType))]
    [System.Xml.Serialization.XmlElement("TimeDate", typeof(ExpressionType))]
    [System.Xml.Serialization.XmlChoiceIdentifier("ItemElementName")]
    public ExpressionType Item;

    /// <summary>
    /// Tells the serializer which of the two element names, TimeCycle or TimeDate, Item was read
    /// from or is written as. Both names map to the same ExpressionType, so the type alone cannot
    /// pick the name; set this together with Item whenever Item changes.
    /// </summary>
    [System.Xml.Serialization.XmlIgnore()]
    public ItemChoiceType ItemElementName;

    /// <summary>
    /// The values for this type.
    /// </summary>
    /// <seealso cref="PrireNor.PM.BusinessEntities.XPDL.Any">Any</seealso>
    [System.Xml.Serialization.XmlAnyElement()]
    public System.Xml.XmlElement[] Any;

    /// <summary>
    /// Time and date to wait until.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string TimeDate;

    /// <summary>
    /// Cron scheduling expression.
    /// </summary>
    [System.Xml.Serialization.XmlAttribute()]
    public string TimeCycle;

    /// <summary>
    /// All attributes feom namespace that are not XPDL
    /// </summary>
    [System.Xml.Serialization.XmlAnyAttribute()]
    public System.Xml.XmlAttribute[] AnyAttr;
}
}
