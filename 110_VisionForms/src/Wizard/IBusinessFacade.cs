namespace Vision.Forms.Wizard
{
    /// <summary>
    /// Marker for the business facade a wizard shares with its steps.
    /// </summary>
    public interface IBusinessFacade
    {
    }
}
