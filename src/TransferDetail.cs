/*
 * One line of a Transfer, holding product, quantity, CPU and TotalPrice, linked by TransferId and
 * ProductId. TotalPrice is stored, not computed here.
 */
using System;

namespace IXRARIO.DAL
{
    public class TransferDetail
    {
        public decimal ID { get; set; }
        public Nullable<decimal> TransferId { get; set; }
        public Nullable<decimal> ProductId { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<decimal> CPU { get; set; }
        public Nullable<decimal> TotalPrice { get; set; }
        public virtual ProductInfo ProductInfo { get; set; }
        public virtual Transfer Transfer { get; set; }
    }
}
