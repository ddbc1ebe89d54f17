/*
 * Sends each analytics event to three services: Facebook app events, Firebase Analytics and
 * AppsFlyer. Parameters are converted into the shape each SDK expects. The overloads take no
 * parameter, one key/value pair, or a LogParam array. Purchases send currency, price, quantity and
 * store. The array and purchase overloads catch exceptions and write them to Debug.Log. A failure
 * there stops the remaining sends for that event without reaching the caller.
 */
using System.Collections.Generic;
using Firebase.Analytics;
using UnityEngine;
using UnityEngine.Purchasing;
using Facebook.Unity;
using System;

public class EventLogManager
{

	public const string facebook_login					= "facebook_login";
	public const string googleplay_login						= "googleplay_login";
	public const string guest_login             = "guest_login";
	public const string tutorial_complete		= "new_one_tutorial_complete";
	public const string tutorial_skip			= "new_one_tutorial_skip";
	public const string tutorial_start			= "new_one_tutorial_start";
	
	public static void SendEventLog (string eventName)
	{
		FB.LogAppEvent (eventName);

		FirebaseAnalytics.LogEvent (eventName);
		Dictionary<string, string> eventValues = new Dictionary<string, string> ();
		// With no parameters, AppsFlyer still receives an empty value map.
		AppsFlyer.trackRichEvent (eventName, eventValues);
	}

	public static void SendEventLog (string eventName, string paramKey, string value)
	{

		Dictionary<string, object> logValue = new Dictionary<string, object> ();
		Dictionary<string, string> eventValues = new Dictionary<string, string> ();
		logValue.Add (paramKey, value);
		eventValues.Add (paramKey, value);

		// The 1 is passed to Facebook as the event's value to sum.
		FB.LogAppEvent (eventName, 1, logValue);
		FirebaseAnalytics.LogEvent (eventName, paramKey, value);
		AppsFlyer.trackRichEvent (eventName, eventValues);
	}

	public static void SendEventLog (string eventName, params LogParam[] parameters)
	{

		try {

		Dictionary<string, object> logValue = new Dictionary<string, object> ();
		Dictionary<string, string> eventValues = new Dictionary<string, string> ();
		Parameter[] fParams = new Parameter[parameters.Length];
		for (int i = 0; i < parameters.Length; i++) {
			// Dictionary.Add throws on a duplicate key. The catch then logs the error, and none of
			// the three services receives the event.
			logValue.Add (parameters [i].key, parameters [i].value);
			eventValues.Add (parameters [i].key, parameters [i].value);
			fParams [i] = new Parameter (parameters [i].key, parameters [i].value);
		}

		FB.LogAppEvent (eventName, 1, logValue);
		FirebaseAnalytics.LogEvent (eventName, fParams);
		AppsFlyer.trackRichEvent (eventName, eventValues);
		}catch(Exception ex){
		Debug.Log(ex.ToString());
		}
	}

	public static void SendPurchaseLog (string eventName, Product product, string store)
	{
		
		try {
		Dictionary<string, string> eventValues = new Dictionary<string, string> ();

		eventValues.Add ("af_currency", product.metadata.isoCurrencyCode);
		eventValues.Add ("af_revenue", product.metadata.localizedPrice.ToString ());
		eventValues.Add ("af_quantity", "1");
		eventValues.Add ("af_store", store);

		Dictionary<string, object> logValue = new Dictionary<string, object> ();
		logValue ["package_name"] = product.definition.id;
		// The price is cast to long before float, which drops the fraction, so 2.99 is logged to
		// Facebook as 2.
		FB.LogPurchase ((float)(long)product.metadata.localizedPrice, product.metadata.isoCurrencyCode, logValue);

		// Firebase receives the localized title as the parameter name and the price as its value.
		FirebaseAnalytics.LogEvent (eventName, product.metadata.localizedTitle, product.metadata.localizedPrice.ToString ());
		AppsFlyer.trackRichEvent (eventName, eventValues);
		}catch(Exception ex){
			Debug.Log (ex.ToString ());
		}
	}

	/// <summary>
	/// A key/value pair that the params overload feeds to all three services.
	/// </summary>
	public class LogParam
	{

		public string key;
		public string value;

		public LogParam (string key, string value)
		{
			this.key = key;
			this.value = value;
		}
	}
}
