/*
 * On Awake names each child UISprite spriteName plus a random index from 0 to spriteCount - 1,
 * avoiding repeats until every name is used.
 */
using System.Collections.Generic;
using UnityEngine;

public class RandomSprite : MonoBehaviour
{
	public string spriteName;
	public int spriteCount;
	
	void Awake ()
	{
        UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();

        HashSet<string> bufferHash = new HashSet<string>();

        bool condition = false;
        string randomSpriteName;
        foreach (var sp in sprites)
        {
            condition = false;
            while (!condition)
            {
                randomSpriteName = spriteName + Random.Range(0, spriteCount);

                // Once the set holds spriteCount names, any name is accepted; without that clause,
                // more sprites than names would leave the while loop spinning forever.
                if (!bufferHash.Contains(randomSpriteName) || bufferHash.Count >= spriteCount)
                {
                    sp.spriteName = randomSpriteName;
                    bufferHash.Add(randomSpriteName);
                    condition = true;
                }
            }
        }
	}
}
