/*
 * Holds a single decimal ID; a test expects no table of this name.
 */
namespace IXRARIO.DAL
{
    public class ProductInfo
    {
        public decimal ID { get; set; }
    }
}
