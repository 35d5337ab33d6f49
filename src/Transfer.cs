/*
 * Header of a transfer. It holds source and destination ids, a chalan number, status, narration,
 * and audit fields for creation and receipt. Its line items are in TransferDetails.
 */
using System;
using System.Collections.Generic;

namespace IXRARIO.DAL
{
    public class Transfer
    {
        public Transfer()
        {
            // Starting with an empty set lets detail lines be added to a new transfer without a
            // null check.
            this.TransferDetails = new HashSet<TransferDetail>();
        }
    
        public decimal ID { get; set; }
        public string ChalanNo { get; set; }
        public Nullable<decimal> TransferFrom { get; set; }
        public Nullable<decimal> TransferTo { get; set; }
        public Nullable<System.DateTime> TransferDate { get; set; }
        public string Narration { get; set; }
        public string Status { get; set; }
        public string CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string ReceiveBy { get; set; }
        public Nullable<System.DateTime> ReceiveDate { get; set; }
    
        public virtual ICollection<TransferDetail> TransferDetails { get; set; }
    }
}
