/*
 * Holds a single decimal ID; a test creates a table of this name.
 */
namespace IXRARIO.DAL
{
    public class MenuPermission
    {
        public decimal ID { get; set; }
    }
}
