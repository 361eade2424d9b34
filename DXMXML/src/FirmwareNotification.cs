namespace FirmwareNotification
{
    /// <summary>
    /// Device models. RegisterFile keys its register maps by these names, so a member's name must
    /// stay the same as its key.
    /// </summary>
    public enum IXNORIAPrefix
    {
        Unknown,
        IXNORIA100,
        IXNORIA100A1,
        IXNORIA150,
        IXNORIA700,
        IXNORIA1200,
        IXNORIA1200B2,
        IXNORIA1200X2,
        IXNORIA1000,
        IXNORIA1500,
        R70ER,
        DXMR904K,
        DXMR904M,
        DXMR90x,
        DXMR90X1E,
        DXMR1108K
    }

    /// <summary>
    /// What part of a configuration needs a newer firmware: a whole element, a value, or an
    /// attribute.
    /// </summary>
    public enum Reason
    {
        Element,
        Value,
        Attribute
    }
}
