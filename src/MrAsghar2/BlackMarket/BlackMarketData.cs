/*
 * Holds a product's type, number and count as plain int fields, all set together by the
 * constructor.
 */
namespace MrAsghar2.BlackMarket
{
    public class BlackMarketData
    {
        public int productType;
        public int productNum;
        public int productCount;

        public BlackMarketData(int productType, int productNum, int productCount)
        {
            this.productType = productType;
            this.productNum = productNum;
            this.productCount = productCount;
        }
    }
}
