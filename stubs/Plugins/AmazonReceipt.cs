// Stands in for the Amazon In-App Purchasing plugin's purchase receipt.
public class AmazonReceipt
{
	public string sku;
}
