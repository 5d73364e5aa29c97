// Stands in for the Amazon In-App Purchasing plugin's item description (the game reads none of its fields).
public class AmazonItem
{
}
