namespace Vision.Forms.Wizard
{
    /// <summary>
    /// Marker for the data a wizard works on and shares with its steps.
    /// </summary>
    public interface IModel
    {
    }
}
