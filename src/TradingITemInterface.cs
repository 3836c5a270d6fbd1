/*
 * Getters describing a purchasable item: id, name, version, cost, localized price, description,
 * product id and subscription flag.
 */
using UnityEngine;

public interface TradingITemInterface {

	string getItemID();
	
	string getName();
	
	int getVersion();
	
	float getCost();

    string getLocalizedCost();
	
	string getDescription();

	string getProductId();

    bool isForSubscription();

}
