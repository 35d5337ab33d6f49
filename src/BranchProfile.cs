/*
 * Holds a single decimal ID; the tests use a table of this name.
 */
namespace IXRARIO.DAL
{
    public class BranchProfile
    {
        public decimal ID { get; set; }
    }
}
