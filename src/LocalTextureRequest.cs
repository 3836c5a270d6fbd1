/*
 * Describes one texture load: a path, the UITextures to fill and the owners to notify, which grow
 * as duplicate requests merge in. PrefixedPath resolves the path once. URLs pass through, and
 * local paths become file URLs. Anything not found on disk goes to the server prefix and is marked
 * for saving. OnCompleted gives every target the texture and color, notifies owners, then drops
 * null owners.
 */
using System.Collections.Generic;
using System.IO;
using DLC;
using UnityEngine;

public class LocalTextureRequest
{
	private	List<UITexture> _victims;
	
	private	List<IHaveTexture> _authors;
	
	private	string _path = string.Empty;
	
	private	Color32 _color = Color.white;

	private	string _prefixedPath = string.Empty;
	
	public int Retries;
	
	private bool needSaveTexture;

	public LocalTextureRequest (IHaveTexture author, string path, UITexture victim)
	{
		this._authors = new List<IHaveTexture> ();
		this._authors.Add (author);
		this._victims = new List<UITexture> ();
		this._victims.Add (victim);
		_path = path;
	}
	public LocalTextureRequest (IHaveTexture author, string path, UITexture victim, bool hidden, Color32 color): this(author,path,victim)
	{
		_color = color;
		// Hidden targets stay transparent until OnCompleted sets _color; any exception while
		// setting the color is ignored.
		if (hidden) {
			foreach (UITexture v in _victims) {
				try {
					v.color = Color.clear;
				} catch {
				}
			}
		}
	}
	
	//-PROPERTIES---------

	public string Path {
		get {
			return _path;
		}
	}
	
	public string PrefixedPath {
		get {
			// Cached on first read. FinalPath sets needSaveTexture as a side effect, so
			// saveImageToLocal relies on this property having been read, which LoadTexture does
			// when it starts.
			if (string.IsNullOrEmpty(_prefixedPath)) {
				_prefixedPath = FinalPath;
			}
			return _prefixedPath;
		}
	}
    	
	private	string UrlPath {
		get {
			return URLManager.AddPrefix(_path);
		}
	}
	
	private	string LocalPath {
		get {

			return FileUtils.CombinePath(	Location.Local, _path );
		}
	}
	
	public void saveImageToLocal (byte[] bytes)
	{
		
		// Saves only downloads that fell back to the server because the local file was missing,
		// in the folder that holds the local file.
		if(FileUtils.IsURL(PrefixedPath) && needSaveTexture)
		{
			var dir = System.IO.Path.GetDirectoryName(LocalPath);
			if(!Directory.Exists(dir))
				Directory.CreateDirectory(dir);
			File.WriteAllBytes(LocalPath, bytes);
		}
	}
	
	
	private	string FinalPath {
		get {

			if(FileUtils.IsURL(_path))
            {
				return _path;
            }
			// A path that already contains the local root is treated as complete and only gets the
			// file scheme.
			if(_path.Contains(Location.Local))
            {
				return "file://" + (_path);
            }
			
			var path = FileUtils.CombinePath (Location.Local,  _path);
			if (File.Exists (path)) {
				return "file://" + (path);
			} else {
				// Example: a relative path whose file isn't under the local root is fetched from
				// the URL that URLManager builds, and is later written to LocalPath.
				needSaveTexture = true;
				return URLManager.AddPrefix( _path);
			}
		}
	}
	
	public void Merge (IHaveTexture author, UITexture victim)
	{
		_victims.Add (victim);
		_authors.Add (author);
	}
	
	public void Merge (IHaveTexture author, UITexture victim, bool hidden)
	{
		_victims.Add (victim);
		_authors.Add (author);
		if (hidden) {
			try {
				victim.color = Color.clear;
			} catch {
			}
		}
	}
	
	public void OnCompleted (WWW www)
	{
		// Null owners are collected and removed after the loop, since the list can't be changed
		// while it is being enumerated.
		List<IHaveTexture> _garbage = new List<IHaveTexture> ();

        foreach (UITexture v in _victims)
        {
            if(v != null)
            {
                // Every non-null target receives the same texture object from this one download.
                v.mainTexture = www.textureNonReadable;
                v.color = _color;
            }
        }

        foreach (IHaveTexture a in _authors)
        {
            if (a != null)
            {
                // Each owner receives the whole target list, including any null entries.
                a.LocalTextureLoaded(_victims);
            }
            else
            {
                _garbage.Add(a);
            }
        }

		while (_garbage.Count > 0) {
			_authors.Remove (_garbage [0]);
			_garbage.Remove (_garbage [0]);
		}
		_garbage = null;
	}

}
