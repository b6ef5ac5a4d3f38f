/*
 * Names the six parameter groups, matching the parameter properties of ElementParameters.
 */
namespace Prirenor.PM.BusinessEntities.PAF
{
  public enum ElementParameterType
  {
    Control,
    Cost,
    Instance,
    Priority,
    Resource,
    Time
  }
}
