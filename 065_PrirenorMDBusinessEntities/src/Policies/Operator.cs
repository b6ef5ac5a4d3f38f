/*
 * Operator with a numeric Id, a name, expression text and a display name. Cell and Condition
 * reference it.
 */
namespace Prirenor.MD.BusinessEntities.Policies
{
    public class Operator
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Expression { get; set; }
        public string DisplayName { get; set; }
    }
}
