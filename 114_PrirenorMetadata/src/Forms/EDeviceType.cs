namespace Prirenor.Metadata.Forms
{
    /// <summary>
    /// Kind of device a form is rendered for (the h_devicetype request value; its lower-case name
    /// keys the form's CSS). Canvas is the default; the other names are the render type suffixes
    /// 031's ControlFactory strips.
    /// </summary>
    public enum EDeviceType
    {
        Canvas,
        Smartphone,
        Tablet
    }
}
