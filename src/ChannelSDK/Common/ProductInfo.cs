/*
 * Holds a product's id, name, description and price, all as strings set only by the constructor;
 * ChannelClient reads the four getters in that order to build the Java-side product.
 */
using EvneTix.Channel;

namespace EvneTix.ChannelSDK.Common
{
    public class ProductInfo
    {
        private string ProductID;
        private string ProductName;
        private string ProductDes;
        /// <summary>
        /// The price is kept as text, so no parsing or currency handling happens here.
        /// </summary>
        private string ProductPrice;

        public ProductInfo(string _id, string _name, string _Des, string _Price)
        {
            this.ProductID = _id;
            this.ProductName = _name;
            this.ProductDes = _Des;
            this.ProductPrice = _Price;
        }

        public string getProductID()
        {
            return ProductID;
        }
        public string getProductName()
        {
            return ProductName;
        }
        public string getProductDes()
        {
            return ProductDes;
        }
        public string getProductPrice()
        {
            return ProductPrice;
        }
    }
}
