/*
 * Stock record for one product at one branch. It holds nullable counters for each kind of
 * movement, the nullable decimals Cpu and Rpu, and navigation properties to BranchProfile and
 * ProductInfo.
 */
using System;

namespace IXRARIO.DAL
{
    public class StockInfo
    {
        public decimal ID { get; set; }
        public Nullable<decimal> BranchId { get; set; }
        public Nullable<decimal> ProductId { get; set; }
        public Nullable<int> ReceivedQty { get; set; }
        public Nullable<int> ReturnQty { get; set; }
        public Nullable<int> SaleQty { get; set; }
        public Nullable<int> SaleRtnQty { get; set; }
        public Nullable<int> DisposalQty { get; set; }
        /// <summary>
        /// BalanceQty is stored as its own value; nothing in this class derives it from the other
        /// counters.
        /// </summary>
        public Nullable<int> BalanceQty { get; set; }
        public Nullable<decimal> Cpu { get; set; }
        public Nullable<decimal> Rpu { get; set; }
        public Nullable<int> TransferQty { get; set; }
        public Nullable<int> TransferRcvQty { get; set; }
    
        public virtual BranchProfile BranchProfile { get; set; }
        public virtual ProductInfo ProductInfo { get; set; }
    }
}
