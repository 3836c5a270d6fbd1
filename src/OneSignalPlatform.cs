/*
 * Per-platform bridge for the OneSignal push SDK: log levels, push registration, setting, getting
 * and deleting tags, the subscription toggle, hashed email sync, the location prompt, and posting
 * notifications through the REST client.
 */
using System.Collections;
using System.Collections.Generic;

public interface OneSignalPlatform {

	void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);

	void RegisterForPushNotifications ();

	void SendTag (string tagName, string tagValue);

	void SendTags (IDictionary<string, string> tags);

	void GetTags ();

	void DeleteTag (string key);

	void DeleteTags (IList<string> keys);

	void IdsAvailable ();

	void SetSubscription (bool enable);

	// OneSignal REST client
	void PostNotification(Dictionary<string, object> data);

	//SyncHashedEmail OneSignal SDK 
	void SyncHashedEmail (string email);

	void PromptLocation ();

}
