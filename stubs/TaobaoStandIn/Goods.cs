// Part of the stand-in for Taobao's seller site (see SellerSite.cs): one of the shop's goods,
// and one of its shop categories, as the seed file gives them.
using System;
using System.Globalization;

namespace TaobaoStandIn
{
    public class Goods
    {
        public string Id;
        public string Title;
        public decimal Price;
        public int Stock;
        public string OuterId;
        public string Category;
        public bool OnSale;
        public int Sold;
        public DateTime Listed;
        public string Description;

        // G|id|title|price|stock|outer id|category|1 on sale, 0 in stock|sold|yyyy-MM-dd HH:mm|description
        public static Goods Parse(string[] cols)
        {
            return new Goods
            {
                Id = cols[1],
                Title = cols[2],
                Price = decimal.Parse(cols[3], CultureInfo.InvariantCulture),
                Stock = int.Parse(cols[4]),
                OuterId = cols[5],
                Category = cols[6],
                OnSale = cols[7] == "1",
                Sold = int.Parse(cols[8]),
                Listed = DateTime.ParseExact(cols[9], "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                Description = cols[10]
            };
        }
    }

    // C|id|parent id, 0 for a top category|name
    public class Category
    {
        public string Id;
        public string Parent;
        public string Name;
    }
}
