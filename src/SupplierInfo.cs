/*
 * Supplier record with contact details, a nullable Status flag and create/update audit fields. It
 * is linked to the ProductInfo entries it supplies.
 */
using System;
using System.Collections.Generic;

namespace IXRARIO.DAL
{
    public class SupplierInfo
    {
        public SupplierInfo()
        {
            // The collection starts empty so a newly built supplier has a non-null ProductInfoes.
            this.ProductInfoes = new HashSet<ProductInfo>();
        }
    
        public decimal ID { get; set; }
        public string Name { get; set; }
        public string Mobile { get; set; }
        public string NID { get; set; }
        public string Email { get; set; }
        public string Address { get; set; }
        public Nullable<bool> Status { get; set; }
        public string CreateBy { get; set; }
        public Nullable<System.DateTime> CreateDate { get; set; }
        public string UpdateBy { get; set; }
        public Nullable<System.DateTime> UpdateDate { get; set; }
    
        public virtual ICollection<ProductInfo> ProductInfoes { get; set; }
    }
}
