/*
 * Bundles a purchase's product details, price, extra data and a callback taking this response.
 */
using System;

public class SnailPayResponse
{
	public string productId;
	public string productName;
	public string serial;
	public object data;
	public double price;
	public string description;
	public Action<SnailPayResponse> callback;

	/// <summary>
	/// Registration outcome attached to the payment reply.
	/// </summary>
	public RegisterResult result;
}
