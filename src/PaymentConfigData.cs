public class PaymentConfigData
{
}
