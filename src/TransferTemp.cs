/*
 * Flat staging row for a transfer, keyed by BranchId and UserId. It holds ProductName and ModelNo
 * as plain text with no navigation properties.
 */
using System;

namespace IXRARIO.DAL
{
    public class TransferTemp
    {
        public decimal ID { get; set; }
        public Nullable<decimal> BranchId { get; set; }
        public Nullable<decimal> ProductId { get; set; }
        public string ProductName { get; set; }
        public string ModelNo { get; set; }
        public Nullable<int> Quantity { get; set; }
        public Nullable<decimal> CPU { get; set; }
        public string UserId { get; set; }
    }
}
