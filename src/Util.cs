using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Text;
using System.Text.RegularExpressions;

using UnityEngine;
using Component = UnityEngine.Component;

using JsonFx.Json;


/// <summary>
/// This class contains a bunch of helper methods
/// </summary>
public static class Util
{
	// 5 milliseconds
	private const float c_characterTime = 0.005f;
	// 10 milliseconds
	private const float c_spaceTime = 0.01f;
	// 25 milliseconds
	private const float c_puncuationTime = 0.025f;

	/// <summary>
	/// Standard ellipses
	/// </summary>
	public const string kElipsis = "...";

	/// <summary>
	/// Date and time pattern used to build unique file names
	/// </summary>
	public const string UNIQUE_FILENAME_PATTERN = "yyyy-MM-ddTHH-mm-ss-fffffff";

	/// <summary>
	/// Standard Color for text in the game's standard <c>TanParchment</c> is (0.34509805, 0.18039216, 0.10980392, 1)
	/// </summary>
	public static readonly Color DarkTextColor = new Color(0.34509805f, 0.18039216f, 0.10980392f);

	/// <summary>
	/// Standard Color for text in the game's standard <c>LightTanParchment</c> is (0.93333334, 0.87058824, 0.6313726, 1)
	/// </summary>
	public static readonly Color LightTextColor = new Color(0.93333334f, 0.87058824f, 0.6313726f);

	private static readonly String s_deviceIdName = "Device Id";

	/// <summary>
	/// The preferred JSON formatting style, equal to constructing a <c>JsonWriterSettings</c> set with the <c>PrettyPrint</c> flag to <c>false</c>
	/// </summary>
	public static readonly JsonWriterSettings PreferredJsonWriterSettings = new JsonWriterSettings(false);

	/// <summary>
	/// A regular expression that detects a valid email address
	/// </summary>
	static readonly Regex s_regexEmailAddress = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" +
        @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" +
        @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");

	/// <summary>
	/// The device ID for tracking data
	/// </summary>
	static DeviceId m_deviceId;

	/// <summary>
	/// Gets the mono used size.
	/// </summary>
	/// <returns>The mono used size.</returns>
	public static long mono_gc_get_used_size()
	{
		return GC.GetTotalMemory(false);
	}

	/// <summary>
	/// Gets the mono heap size.
	/// </summary>
	/// <returns>The mono heap size.</returns>
	public static long mono_gc_get_heap_size()
	{
		return Profiler.GetMonoHeapSize();
	}

	/// <summary>
	/// Take the provided list of strings and return the first non-null, non-empty if <c>allowEmptyString</c> is <c>false</c>.
	/// Useful for taking a list of candidate strings and picking the first non-<c>null</c> one, like Flash's <c>ASCompat.asStringCoalesce()</c> function.
	/// </summary>
	/// <param name="allowEmptyString">flag to indicate if empty strings should be considered non-null inputs</param>
	/// <param name="candidates">candidate strings</param>
	public static string Coalesce(bool allowEmptyString, params string[] candidates)
	{
		string result = null;

		if (candidates != null)
		{
			// find the first string in the array that is non-null, and optionally non-empty
			result = candidates.FirstOrDefault(s => (s != null) && (allowEmptyString || s.Length > 0));
		}

		return result;
	}

	/// <summary>
	/// Destroys all the colliders within the children, and the object, recursively
	/// </summary>
	/// <param name="obj">the GameObject</param>
	public static void DestroyCollidersRecursively( GameObject obj )
	{
		// Children are handled before the object itself. Destroy is deferred to the end of the
		// frame, so the colliders still exist when this method returns.
		foreach (Transform child in obj.transform)
		{
			DestroyCollidersRecursively(child.gameObject);
		}
			
		if (obj.collider != null)
		{
			GameObject.Destroy(obj.collider);
		}
	}

	/// <summary>
	/// Scale the sprite so that it fits within the bounds
	/// </summary>
	/// <param name="theSprite">The sprite to be scaled</param>
	/// <param name="width">The width constraint</param>
	/// <param name="height">the height constraint</param>
	public static void FitSpriteToConstraints(UISprite theSprite, float width, float height)
	{
		//Reset to pixel perfect numbers
		theSprite.MakePixelPerfect();
		// The scale factor is the larger of the two width and height ratios, so the sprite keeps
		// its aspect ratio and fits inside both limits. For example, a 200x100 sprite in a 100x100
		// box gives factors 2 and 1, so it is divided by 2 to 100x50.
		float x, y;
		float scaleX = theSprite.transform.localScale.x;
		float scaleY = theSprite.transform.localScale.y;
		x = scaleX / width;
		y = scaleY / height;
		float maxScaleFactor = (x > y ? x : y);
		theSprite.transform.localScale = new Vector3(scaleX / maxScaleFactor, scaleY / maxScaleFactor, theSprite.transform.localScale.z);
	}

	/// <summary>
	/// Sets the state of all the specified components attached to GameObject
	/// </summary>
	/// <param name="obj">a GameObject</param>
	/// <param name="state">the state</param>
	/// <returns>true if there was a component of type T attached to gameObject</returns>
	public static bool SetEnabledOnComponentsIfAvailable<T>(GameObject obj, bool state) where T : Behaviour
	{
		var components = obj.GetComponents<T>();

		foreach (T curComponent in components)
		{
			curComponent.enabled = state;
		}

		return components.Length > 0;
	}

	/// <summary>
	/// Sets the state of all desired components within GameObject and it's children
	/// </summary>
	/// <param name="obj">a GameObject</param>
	/// <param name="state">the state</param>
	/// <returns>true if there were one or more components of the desired type in obj's hierarchy</returns>
	public static bool SetEnabledOnComponentsRecursively<T>(GameObject obj, bool state) where T : Behaviour
	{
		bool wasFound = false;

		foreach (Transform child in obj.transform)
		{
			// Uses |= rather than ||, so every child is visited even after a match has been found.
			wasFound |= SetEnabledOnComponentsRecursively<T>(child.gameObject, state);
		}

		wasFound |= SetEnabledOnComponentsIfAvailable<T>(obj, state);

		return wasFound;
	}

	/// <summary>
	/// Sets the state of mesh renderers, and audio and particle emitters recursively in obj's hierarchy
	/// </summary>
	/// <returns><c>true</c> if any renderers, audio sources, or particle emitters were found</returns>
	/// <param name="obj">The FX GameObject</param>
	/// <param name="state">The desired enabled state</param>
	/// <param name="animationActivated"> The desired animation look </param>
	public static bool SetEnabledOnRendererRecursively(GameObject obj, bool state, bool animationActivated = false)
	{
		bool wasFound = false;

		foreach (Transform child in obj.transform)
		{
			wasFound |= SetEnabledOnRendererRecursively(child.gameObject, state, animationActivated);
		}

		//Had to add to explicitly handle particle systems, as SetEnabledOnComponentRecursively just wouldn't
		//invoke them properly.
		if (obj.GetComponent<ParticleSystem>() != null)
		{
			// The renderer on a particle system is turned on here, and then set to state by the
			// renderer check below, which always runs for such an object.
			wasFound = true;
			obj.GetComponent<ParticleSystem>().enableEmission = state;
			obj.renderer.enabled = true;
		}

		if (obj.renderer != null)
		{
			obj.renderer.enabled = state;
			wasFound = true;
		}

		if (obj.audio != null)
		{
			obj.audio.enabled = state;
			wasFound = true;
		}

		return wasFound;
	}

	/// <summary>
	/// Calculates the field coordinate from a screen coordinate, using the main camera. 
	/// </summary>
	/// <returns>If the world point can be mapped to the game world</returns>
	/// <param name="coord">the screen coordinate to be mapped</param>
	/// <param name="outPos">an out parameter that on success will contain a world coordinate</param>
	/// <param name="camera">a camera. If not specified, <c>Camera.main</c> is used</param>
	public static bool FieldCoordFromScreenCoord(this Vector3 coord, out Vector3 outPos, Camera camera = null)
	{
		if (camera == null)
		{
			camera = Camera.main;
		}

		Ray ray = camera.ScreenPointToRay(coord);
		// outPos is set before any return, so callers get Vector3.zero whenever the method returns
		// false.
		outPos = Vector3.zero;

		//Intersect with sphere
		Vector3 worldCenter = Singleton<HexWorld>.Instance.GetWorldCenter();
		float worldRadius = Singleton<HexWorld>.Instance.GetWorldRadius();
		// Solves |origin + t*dir - center|^2 = r^2 as a*t^2 + b*t + c = 0. For example, a unit
		// direction gives a = 1, and an origin 10 units from the centre of a radius-5 sphere gives
		// c = 100 - 25 = 75.
		float a = Vector3.Dot(ray.direction, ray.direction);
		Vector3 offsetOrigin = ray.origin - worldCenter;
		float b = 2 * Vector3.Dot(ray.direction, offsetOrigin);
		float c = Vector3.Dot(offsetOrigin, offsetOrigin) - worldRadius * worldRadius;
		float discriminant = b * b - 4 * a * c;

		// A positive discriminant means two crossings. Only a positive t lies in front of the
		// camera, so a hit behind it is never reported.
		if (discriminant > 0.0f)
		{
			discriminant = Mathf.Sqrt(discriminant);

			float t1 = (-b + discriminant) / (2 * a);
			float t2 = (-b - discriminant) / (2 * a);

			if (t1 > 0.0f && t1 < t2)
			{
				outPos = ray.GetPoint(t1);
				return true;
			}
			else if (t2 > 0.0f)
			{
				outPos = ray.GetPoint(t2);
				return true;
			}
		}
		else if (discriminant == 0.0f)
		{
			float t = -b / (2.0f * a);

			if (t > 0.0f)
			{
				outPos = ray.GetPoint(t);
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Search the specified game object and it's children's components for an implementation of the specified interface.
	/// Doesn't work for COM based interfaces
	/// </summary>
	/// <returns>the first implementation of the interface, or <c>null</c> if no components implement it</returns>
	/// <param name="obj">the object to search</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static T GetInterfaceAsComponent<T>( this GameObject obj ) where T : class
	{
		return GetComponentsWithInterface<T>(obj).FirstOrDefault();
	}

	/// <summary>
	/// Returns a list of every implementation of this interface attached to the given GameObject
	/// </summary>
	/// <returns>A list of interface implementations</returns>
	/// <param name="obj">The GameObject</param>
	/// <typeparam name="T">The 1st type parameter.</typeparam>
	public static IEnumerable<T> GetComponentsWithInterface<T>( this GameObject obj ) where T : class
	{
		// OfType filters the components by the interface at run time. GetComponent<T> can't be
		// used, because T need not be a Component.
		return obj.GetComponents<Component>().OfType<T>(); // returns only the components that implement the T interface
	}

	/// <summary>
	/// Given any int this function will return that number with the proper english suffix.
	/// </summary>
	/// <returns>The number with the proper ordinal appended, resulting string has no space breaks</returns>
	/// <param name="index"> The target number</param>
	public static string IntAddOrdinalSuffix(int index)
	{
		// The last two digits decide the teens case: 11 to 19 always take "th", so 11 gives "11th"
		// and 112 gives "112th", while 21 gives "21st".
		if (index.ToString().Length >= 2)
		{
			// Substring of the last two characters, so for 1013 this gives 13.
			int possibleTeenth = Convert.ToInt32((index.ToString()).Substring(index.ToString().Length - 2));
			if (possibleTeenth>10 && possibleTeenth<20)
			{
				return index + "th";
			}		
		}
		string str = (index.ToString()).Substring(index.ToString().Length - 1);
		if (str == "1")
		{
			return index + "st";
		}
		else if (str == "2")
		{
			return index + "nd";
		}
		else if (str == "3")
		{
			return index + "rd";
		}
		else
		{
			return index + "th";
		}
	} 

	/// <summary>
	/// Gets the Component T attached to the child of obj, or <c>null</c>
	/// </summary>
	/// <returns>The component upon the child</returns>
	/// <param name="obj">The parent GameObject</param>
	/// <param name="childName">The name of the child on which to seek the component</param>
	/// <typeparam name="T">The Component type T</typeparam>
	public static T GetComponentOnChild<T>( GameObject obj, string childName ) where T : Component
	{
		Transform child = obj.transform.FindChild(childName);

		if (child != null)
		{
			return child.GetComponent<T>();
		}

		return null;
	}

	/// <summary>
	/// Gets rid of Components of type T attached to the root
	/// </summary>
	/// <param name="obj">Root GameObject</param>
	/// <typeparam name="T">The Component Type</typeparam>
	public static void StripComponentsFromObject<T>( GameObject obj ) where T : Component
	{
		foreach(T component in obj.GetComponents<T>())
		{
			GameObject.Destroy(component);
		}
	}

	/// <summary>
	/// Given a HexDirection, gets the next sequential, clockwise HexDirection
	/// </summary>
	/// <returns>Next Clockwise HexDirection, EAST will wrap around to NE</returns>
	/// <param name="direction">The original HexDirection</param>
	public static HexDirection GetNextClockwise( HexDirection direction )
	{
		// Directions are taken as the values 0 to 5. Adding 1 and wrapping with % 6 turns 5 into
		// 0.
		return (HexDirection) (((byte) direction + 1) % 6);
	}

	/// <summary>
	/// Given a HexDirection, gets the next sequential, counterclockwise HexDirection
	/// </summary>
	/// <returns>Next CounterClockwise HexDirection, NE will wrap around to EAST</returns>
	/// <param name="direction">The original HexDirection</param>
	public static HexDirection GetNextCounterClockwise( HexDirection direction )
	{
		// Adding 5 modulo 6 is the same as subtracting 1 but stays non-negative, so 0 becomes 5.
		return (HexDirection) (((byte) direction + 5) % 6);
	}

	/// <summary>
	/// Applies the method to the object and all children recursively
	/// </summary>
	/// <param name="root">The parent GameObject</param>
	/// <param name="method">The function to be called, as a delegate</param> 
	public static void ApplyToHierarchy( GameObject root, Action<GameObject> method )
	{
		method(root);
		
		// The callback runs on the parent first and the children after it (pre-order). Children
		// are looked up by index when they are reached.
		for( int i = 0; i < root.transform.childCount; ++i )
		{
			GameObject child = root.transform.GetChild(i).gameObject;
			ApplyToHierarchy(child, method);
		}
	}

	/// <summary>
	/// Provide any input to feed into the swear filter and get a PG rated output
	/// </summary>
	/// <returns>A PG rated version of the input string</returns>
	/// <param name="input">Any random string needing to be scrubbed</param>
	public static string FilterSwearWords(string input)
	{
		SwearFilter filter = new SwearFilter();
		return filter.Piratize(input, 0);
	}

	/// <summary>
	/// Calculates the lighter color for the given Color, using the formula for button rollover highlight
	/// in UIDragDropItem.cs, UIButtonColor.cs, and UIImageButton.cs independently
	/// </summary>
	/// <param name="theColor">The Color to be lightened</param>
	public static Color LightenColor(Color theColor)
	{
		//Factors are taken from UIDragDropItem, UIButton and UIImageButton
		float r = (theColor.r + 0.1f) * 1.2f;
		
		if(r > 1f)
		{
			r = 1f;
		}

		float g = (theColor.g + 0.1f) * 1.2f;
		
		if(g > 1f)
		{
			g = 1f;
		}

		float b = (theColor.b + 0.1f) * 1.2f;
		
		if(b > 1f)
		{
			b = 1f;
		}
		
		return new Color(r, g, b, theColor.a);
	}

	/// <summary>
	/// Calculates the fading color for the given Color, formula is the inverse of <c>Util.LightenColor</c>
	/// </summary>
	/// <param name="theColor">The Color to be lightened</param>
	public static Color DarkenColor(Color theColor)
	{
		// factors are the inverse of LightenColor above
		float r = (theColor.r - 0.2f) * 0.6f;
		
		if(r > 1f)
		{
			r = 1f;
		}
		
		float g = (theColor.g - 0.2f) * 0.6f;
		
		if(g > 1f)
		{
			g = 1f;
		}
		
		float b = (theColor.b - 0.2f) * 0.6f;
		
		if(b > 1f)
		{
			b = 1f;
		}
		
		return new Color(r, g, b, theColor.a);
	}

	/// <summary>
	/// Many objects store their default color in different ways. This function will dig out the color given a gameobject
	/// that contains one of UIWidget, UITextField, a Material, or Light objects
	/// </summary>
	/// <param name="go">A gameobject known to have one of UIWidget, UITextField, a Material, or Light objects included in its components</param>
	public static Color FindColor(GameObject go)
	{
		// White is the fallback when no widget, renderer or light is found. Checks run in that
		// order, and the first one found wins.
		Color color = Color.white;
		UIWidget uiWidget = go.GetComponent<UIWidget>();

		if(uiWidget != null)
		{
			color = uiWidget.color;
		}
		else
		{
			Renderer rend = go.renderer;
			
			if(rend != null)
			{
				// Reading renderer.material gives this renderer its own material instance.
				color = rend.material.color;
			}
			else
			{
				Light lightObj = go.light;
				
				if(lightObj != null)
				{
					color = lightObj.color;
				}
				else
				{
					Debug.LogWarning(go.ToString() + " has nothing for UIButtonColor to color");
				}
			}
		}

		return color;
	}

	/// <summary>
	/// Gets the ActionExecutor from a GameObject or its children, including inactive ones.
	/// If several match, the last one found is returned.
	/// </summary>
	/// <param name="obj">the GameObject</param>
	/// <param name="CRCActionName">the 32 bit CRC of the action</param>
	public static ActionExecutor GetActionExecutorFromGameObject( this GameObject obj, uint CRCActionName ) 
	{
		ActionExecutor actionExecutor = null;
		
		// Passing true includes inactive children. The loop does not stop at a match, so the last
		// matching executor found is the one returned.
		foreach( ActionExecutor curAE in obj.GetComponentsInChildren<ActionExecutor>( true ) )
		{
			if (curAE.CRCActionName == CRCActionName)
			{
				actionExecutor = curAE;
			}
		}

		return actionExecutor;
	}

	/// <summary>
	/// Finds the child by name recursively.
	/// </summary>
	/// <returns>The by name recursively, or <c>null</c></returns>
	/// <param name="obj">The starting Transform to search from</param>
	/// <param name="name">The name of the child</param>
	public static Transform RecursivelyFindChildByName( Transform obj, string name )
	{
		// A depth-first search that checks obj itself first, so passing a transform whose own name
		// matches returns that transform.
		if (obj.name == name)
		{
			return obj;
		}

		foreach (Transform child in obj)
		{
			Transform found = RecursivelyFindChildByName(child, name);
			if (found != null)
			{
				return found;
			}
		}

		return null;
	}
	
	/// <summary>
	/// Tells the given game object it should kill itself more gracefully if able.  If not able, just kills the object immediately.
	/// </summary>
	/// <param name="obj">Object.</param>
	public static void KillFXGracefullyIfPossible(GameObject obj)
	{
		FxHandle fxHandle = obj.GetComponent<FxHandle>();
		if (fxHandle != null)
		{
			// Hands the object to its FxHandle with a 5-second graceful death instead of
			// destroying it at once.
			fxHandle.DieGracefully(5.0f);
		}
		else
		{
			GameObject.Destroy(obj);
		}
	}

	/// <summary>
	/// Prepares for name checking.  Piratizes the text but doesn't bother to check the length
	/// </summary>
	/// <returns>The for name check.</returns>
	/// <param name="text">the proposed nickname</param>
	public static string PrepareForNameCheck(string text)
	{
		return PirateNameGenerator.PrepareForNameCheck(text);
	}

	/// <summary>
	/// Returns whether the nickname is valid
	/// </summary>
	/// <returns><c>true</c>, if nickname is valid, <c>false</c> otherwise.</returns>
	/// <param name="nickname">Nickname.</param>
	public static bool IsValidNickname(string nickname)
	{
		return PirateNameGenerator.IsValidNickname(nickname);
	}

	/// <summary>
	/// Returns whether emailAddress is considered a valid email address
	/// </summary>
	/// <param name="emailAddress">email address</param>
	public static bool IsValidEmail(string emailAddress)
	{
		return s_regexEmailAddress.IsMatch(emailAddress);
	}

	/// <summary>
	/// Sets the text of a non-resizable label to the specified text, truncating with an ellipses if needed
	/// </summary>
	public static void TruncateWithEllipses(UILabel label, string truncatableText)
	{
		// Labels that shrink to fit are left alone, because they resize the text instead of
		// clipping it.
		if ((null != label) && (!label.shrinkToFit))
		{
			label.text = truncatableText;

			if (!String.IsNullOrEmpty(truncatableText))
			{
				// interesting... just setting the text on the label doesn't accurately get the processedText updated
				// so we need to remove a character and try again
				string myNewText = truncatableText;
				int numCharsToRemove = 1;
				// The loop drops one more trailing character each pass and appends the ellipsis,
				// until the label's processedText is no shorter than the text that was set. For
				// example, "Captain Blackbeard" goes to "Captain Blackbear...", then "Captain
				// Blackbea...", and so on.
				while (label.processedText.Length < myNewText.Length)
				{
					// Each pass cuts from the full original text, not from the last attempt, so
					// the ellipsis is never cut and appended again.
					myNewText = truncatableText.Substring(0, truncatableText.Length - numCharsToRemove) + Util.kElipsis;
					label.text = myNewText;
					++numCharsToRemove;
				}
			}
		}
	}
	
	//UTILITY FUNCTIONS FOR INTERACTING WITH CACHE/DOCUMENTS DIRECTORIES

	/// <summary>
	/// Generates a path to a file in the TemporaryCache directory specified
	/// </summary>
	/// <returns>The path to the file</returns>
	/// <param name="ensureSubfolder"><c>true</c> to ensure subfolder exists</param>
	/// <param name="subfolder">The subfolder or <c>null</c></param>
	/// <param name="fileExtension">The file extension, starting with a <c>.</c></param>
	public static string FormatTempFilePath(bool ensureSubfolder, string subfolder, string fileExtension)
	{
		var tempFilePath = UnityEngine.Application.temporaryCachePath;
		
		if (!String.IsNullOrEmpty(subfolder))
		{
			tempFilePath = Path.Combine(tempFilePath, subfolder);

			if (ensureSubfolder)
			{
				// CreateDirectory does nothing if the folder already exists.
				Directory.CreateDirectory(tempFilePath);
			}
		}
		
		// The file name is the current UTC time down to 100-nanosecond ticks, for example
		// 2020-01-02T03-04-05-1234567. ChangeExtension then adds fileExtension.
		tempFilePath = Path.Combine(tempFilePath, DateTimeOffset.UtcNow.ToString(UNIQUE_FILENAME_PATTERN));
		tempFilePath = Path.ChangeExtension(tempFilePath, fileExtension);
		
		return tempFilePath;
	}
	
	/// <summary>
	/// Tells iOS to exclude files at the specified path from backup to iTunes/iCloud
	/// </summary>
	public static void MarkFilePathForNoIOSBackup(string path)
	{
	}

	/// <summary>
	/// Purges the old files.
	/// </summary>
	/// <returns>How many files were purged</returns>
	/// <param name="directory">Directory</param>
	/// <param name="wildcardPattern">Wildcard pattern</param>
	/// <param name="daysOld">Days old</param>
	public static int PurgeOldFiles(string directory, string wildcardPattern, int daysOld)
	{
		int numPurged = 0;
		
		if (!String.IsNullOrEmpty(directory) && Directory.Exists(directory))
		{
			// Files last written before now minus daysOld days are deleted. Only the top directory
			// is searched, and a missing or empty directory gives 0.
			DateTimeOffset minUTC = DateTimeOffset.UtcNow.UtcDateTime.AddDays(-1 * daysOld);
			
			var files = Directory.GetFiles(directory, wildcardPattern, System.IO.SearchOption.TopDirectoryOnly);
			
			foreach (var path in files)
			{
				var fileUTC = new DateTimeOffset(File.GetLastWriteTimeUtc(path));
				
				if (fileUTC < minUTC)
				{
					File.Delete(path);
					++numPurged;
				}
			}
		}
		
		return numPurged;
	}
	
	//END UTILITY FUNCTIONS FOR INTERACTING WITH CACHE/DOCUMENTS DIRECTORIES

	/// <summary>
	/// Creates a copy of the source using ICloneable.Clone()
	/// </summary>
	/// <returns>A duplicate of the source provided</returns>
	/// <param name="source">A object supporting ICloneable</param>
	/// <typeparam name="T">The source class</typeparam>
	public static T SafeClone<T>(this T source) where T : ICloneable<T>
	{
		var copy = default(T);
		
		if (source != null)
		{
			// simple case (can't be any more simple than this) -- implementer takes care of creating new objects
			copy = source.Clone();
		}
		
		return copy;
	}

	/// <summary>
	/// Creates a BinaryReader from a Byte array
	/// </summary>
	public static BinaryReader CreateBinaryReader(byte[] bytes)
	{
		BinaryReader reader = null;

		if (bytes != null)
		{		
			// The MemoryStream is created as not writable, and it is closed when the reader is
			// disposed.
			reader = new BinaryReader(new MemoryStream(bytes, false));
		}

		return reader;
	}

	/// <summary>
	/// Creates a copy of any serializable object
	/// </summary>
	/// <returns>A new copy of the object</returns>
	/// <param name="source">The source object, must be ISerializable and have the SerializableAttribute set</param>
	/// <typeparam name="T">The source object type</typeparam>
	public static T CloneSerializableObject<T>(T source) where T : ISerializable
	{
		// A null source returns default(T) without serializing anything.
		if (object.ReferenceEquals(source, null))
		{
			return default(T);
		}
		
		IFormatter formatter = new BinaryFormatter();
		Stream stream = new MemoryStream();
		
		using (stream)
		{
			formatter.Serialize(stream, source);
			// The stream is rewound so that Deserialize reads from the start of what was just
			// written.
			stream.Seek(0, SeekOrigin.Begin);
			return (T) formatter.Deserialize(stream);
		}
	}

	/// <summary>
	/// Deep copies an array of any cloneable object
	/// </summary>
	/// <returns>A copy of the array, but with the objects contained duplicated as well</returns>
	/// <param name="sourceArray">Any array with elements type T, where T is ICloneable<T></param>
	/// <typeparam name="T">The array elements' type</typeparam>
	public static T[] CloneArrayOf<T>( T[] sourceArray ) where T : ICloneable<T>
	{
		T[] targetArray = null;

		if( sourceArray != null )
		{
			targetArray = new T[ sourceArray.Length ];
			for( int index = 0; index < sourceArray.Length; ++index )
			{
				// Every element is cloned, so a null element in the source array throws here.
				targetArray[ index ] = sourceArray[ index ].Clone();
			}
		}

		return targetArray;
	}

	/// <summary>
	/// Gets the location of StreamingAssets as a URL into the assets folder of the application package
	/// </summary>
	public static string GetStreamingAssetsDir()
	{
		string localStreamingAssetsDir = "jar:file:///" + Application.dataPath + "!/assets/";
		return localStreamingAssetsDir;
	}

	/// <summary>
	/// Sets the mesh layer for gameobject and all of its children
	/// </summary>
	/// <param name="gameobject">a root gameobject</param>
	/// <param name="layer">the name of an existing layer</param>
	public static void SetMeshLayerRecursively(GameObject gameobject, string layer)
	{
		Util.SetMeshLayerRecursively(gameobject, LayerMask.NameToLayer(layer));
	}
	
	/// <summary>
	/// Sets the mesh layer for gameobject and all of its children
	/// </summary>
	/// <param name="gameobject">a root gameobject</param>
	/// <param name="layer">a layer number</param>
	public static void SetMeshLayerRecursively(GameObject gameobject, int layer)
	{
		foreach (Transform child in gameobject.transform)
		{
			// Only children with a mesh or skinned mesh renderer change layer. The root object
			// itself is never changed, but the search always goes into every child.
			if (child.renderer as MeshRenderer != null || child.renderer as SkinnedMeshRenderer != null)
			{
				child.gameObject.layer = layer;
			}
			
			Util.SetMeshLayerRecursively(child.gameObject, layer);
		}
	}
	
	/// <summary>
	/// Gets the relative asset bundle path from full path.
	/// </summary>
	/// <returns>The relative asset bundle path from full path.</returns>
	/// <param name="fullPath">The full path.</param>
	/// <exception cref="System.Exception">Thrown when full path is malformed.</exception>
	public static string GetRelativeAssetBundlePathFromFullPath(string fullPath)
	{
		// Backslashes are turned into forward slashes so that one pattern matches paths from
		// either separator style.
		fullPath = fullPath.Replace("\\", "/");	//for mac.
		
		string rule = @"^.*/Unity/Assets/(.*)$";
		
		Match match = Regex.Match(fullPath, rule);
		
		if(match.Success){
			// Keeps everything after the last /Unity/Assets/ in the path, because the leading .*
			// is greedy, and puts "Assets/" back in front.
			return "Assets/"+match.Groups[1].Value;
		}
		else {
			throw new System.Exception("Formatting Error in asset bundle path: " + fullPath);
		}
	}
	
	/// <summary>
	/// Gets the relative resource path from a full path.
	/// </summary>
	/// <returns>The relative resource path from a full path. This strips off the Assets/Resources/ portion of the path</returns>
	/// <param name="fullPath">The full path.</param>
	/// <exception cref="System.Exception">Thrown when full path is malformed.</exception>
	public static string GetRelativeResourcePathFromFullPath(string fullPath)
	{
		fullPath = fullPath.Replace("\\", "/");	//for mac.
		
		string rule = @"^.*/Unity/Assets/Resources/(.*)$";
		
		Match match = Regex.Match(fullPath, rule);
		
		if(match.Success){
			return match.Groups[1].Value;
		}
		else {
			throw new System.Exception("Formatting Error in asset bundle path: " + fullPath);
		}
	}
	
	/// <summary>
	/// Turns a path to a file into a web URL preceded by file://
	/// </summary>
	/// <returns>The path equivalent to a web URL.</returns>
	public static string FilePathToURI(string path)
	{
		// take the original string and add the file:// to it
		path = "file://" + path;
		return path;
	}
	
	/// <summary>
	/// Specially handle the 'Z' as modifier DateTime.TryParseExact(), and Z-DateTimeOffset.TryParse() screws up on Android
	/// </summary>
	/// <returns><c>true</c>, if parse zulu was tryed, <c>false</c> otherwise.</returns>
	/// <param name="text">Text.</param>
	/// <param name="result">Result.</param>
	public static bool TryParseZulu(string text, out DateTimeOffset result)
	{
		const string zuluModiferDateTimeOffsetFormat = "yyyy'-'MM'-'dd'T'HH':'mm':'ss'Z'";
		
		// Tries the exact yyyy-MM-ddTHH:mm:ssZ form first, read as UTC. Other forms fall back to
		// the general parser.
		bool succeeded = DateTimeOffset.TryParseExact(text,
		                                              zuluModiferDateTimeOffsetFormat,
		                                              null,
		                                              DateTimeStyles.AssumeUniversal,
		                                              out result);
		
		if (!succeeded)
		{
			succeeded = DateTimeOffset.TryParse(text, out result);
		}
		
		return succeeded;
	}

	/// <summary>
	/// Given a key to a dictionary, returns the string representation of the mapped value, or <c>null</c>
	/// </summary>
	/// <returns>The string representation of the value, or <c>null</c></returns>
	public static string SafeLookup<K, V>(K key, IDictionary<K, V> dictionary)
	{
		// A found value is turned into text with string.Format, so a null value gives an empty
		// string rather than null.
		return SafeLookup(key, dictionary, val => string.Format("{0}", val));
	}

	public static IEnumerable<T> Concat<T>(T first, T second)
	{
		yield return first;
		yield return second;
	}

	public static IEnumerable<T> Concat<T>(T first, IEnumerable<T> second)
	{
		return Concat(Enumerable.Repeat(first, 1), second);
	}

	public static IEnumerable<T> Concat<T>(IEnumerable<T> first, T second)
	{
		return Concat(first, Enumerable.Repeat(second, 1));
	}

	public static IEnumerable<T> Concat<T>(IEnumerable<T> first, IEnumerable<T> second)
	{
		return first.Concat(second);
	}

	public delegate bool TryParseHelper<T>(string text, out T result);
	/// <summary>
	/// Given a key to a dictionary, returns the parsed mapped value as type <c>R</c>, or <c>default(R)</c>
	/// </summary>
	/// <returns>The lookup.</returns>
	/// <param name="key">Key.</param>
	/// <param name="dictionary">Dictionary.</param>
	/// <param name="parser">Parser.</param>
	public static R SafeLookup<K, V, R>(K key, IDictionary<K, V> dictionary, TryParseHelper<R> parser)
	{
		// The value is formatted to a string before parsing. If the parse fails, the parser's out
		// value is returned as it stands.
		Func<V, R> transform = val =>
		{
			R retVal;
			parser(string.Format("{0}", val), out retVal);
			return retVal;
		};
		
		var copy = default(R);
		
		if (parser != null)
		{ 
			copy = SafeLookup<K, V, R>(key, dictionary, transform);
		}
		return copy;
	}
	/// <summary>
	/// Given a key to a dictionary, returns <c>transform(dictionary[key])</c> or <c>default(R)</c>
	/// </summary>
	/// <returns>The lookup.</returns>
	/// <param name="key">key and its type</param>
	/// <param name="dictionary">a dictionary with K keys and V values</param>
	/// <param name="transform">a transform function from V to R</param>
	/// <typeparam name="K">any valid dictionary key type</typeparam>
	/// <typeparam name="V">any valid dictionary value type</typeparam>
	/// <typeparam name="R">the target transform type</typeparam>
	public static R SafeLookup<K, V, R>(K key, IDictionary<K, V> dictionary, Func<V, R> transform)
	{
		var copy = default(R);
		
		if (dictionary != null && transform != null)
		{
			V value; 
			
			if (dictionary.TryGetValue(key, out value))
			{
				copy = transform(value);
			}
		}
		
		return copy;
	}
	
	/// <summary>
	/// Encode the specified obj.
	/// </summary>
	/// <returns>The JSON encoded string of the IEncodable</returns>
	/// <param name="obj">The encodable object</param>
	public static string Encode(IEncodable obj)
	{
		var dict = new Dictionary<System.String, System.Object>();
		var encoder = new JsonEncoder(dict);
		
		obj.Encode(encoder);
		var jsonWriterSettings = new JsonWriterSettings(false);
		var stringBuilder = new StringBuilder();
		var jsonWriter = new JsonWriter(stringBuilder, jsonWriterSettings);
		jsonWriter.Write(dict);
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Constructs an object using the default constructor, then decodes it from the JSON string
	/// </summary>
	/// <returns>the newly constructed object</returns>
	/// <param name="encodedString">the JSON data to construct the object from</param>
	/// <typeparam name="T">Any serializable type</typeparam>
	public static T Decode<T>(String encodedString) where T : IDecodable, IValidatable, new()
	{
		var reader = new JsonReader( encodedString );
		// The whole JSON text must have an object at its top level, since it is read as a
		// string-keyed dictionary.
		var decoder = new JsonDecoder( reader.Deserialize<Dictionary<string, object>>() );
		
		T decodingObject = new T();
		decodingObject.Decode(decoder);
		
		// An object that fails its own Valid() check is replaced with default(T), which is null
		// for a class.
		if ( ! decodingObject.Valid() )
		{
			decodingObject = default( T );
		}

		return decodingObject;
	}

	/// <summary>
	/// Constructs an object using the provided constructor, then decodes it from the JSON string
	/// </summary>
	/// <returns>the newly constructed object</returns>
	/// <param name="encodedString">the JSON data to construct the object from</param>
	/// <param name="type">the Type to create</param>
	/// <typeparam name="T">Any serializable type</typeparam>
	public static T Decode<T>(String encodedString, Type type) where T : IDecodable
	{
		var reader = new JsonReader( encodedString );
		var decoder = new JsonDecoder( reader.Deserialize<Dictionary<string, object>>() );

		// type must have a public parameterless constructor and must be assignable to T, otherwise
		// the cast throws.
		T obj = (T) Activator.CreateInstance( type );
		obj.Decode( decoder );
		
		return obj;
	}

	/// <summary>
	/// Useful for deep cloning, this method takes any object, Encodes it then Decodes it into a new object
	/// </summary>
	/// <returns>A copy of the original object</returns>
	/// <param name="obj">the original object</param>
	/// <typeparam name="T">an object that can be encoded and validated</typeparam>
	public static T CloneEncodeableObject<T>(T obj) where T : IFullyEncodable, IValidatable, new()
	{
		// Makes a deep copy by sending the object through the JSON encoder and decoder, so only
		// encoded fields survive the round trip.
		string encoded = Encode(obj);
		return Decode<T>(encoded);
	}

	/// <summary>
	/// Returns the intersection of a ray with a spherical collision volume
	/// </summary>
	/// <returns><c>true</c>, if there was an intersection, <c>false</c> otherwise.</returns>
	/// <param name="ray">Ray.</param>
	/// <param name="sphereCenter">Sphere center.</param>
	/// <param name="sphereRadius">Sphere radius.</param>
	/// <param name="intersection">Intersection.</param>
	public static bool IntersectRayWithSphere(Ray ray, Vector3 sphereCenter, float sphereRadius, ref Vector3 intersection)
	{
		// The ray is a copy passed by value, so shifting its origin here only moves the sphere to
		// the origin for the maths below, and the caller's ray is left alone. Each hit point is
		// shifted back by sphereCenter before it is returned.
		ray.origin -= sphereCenter;
		float a = Vector3.Dot( ray.direction, ray.direction );
		float b = 2 * Vector3.Dot( ray.direction, ray.origin );
		float c = Vector3.Dot( ray.origin, ray.origin ) - ( sphereRadius * sphereRadius );
		float discriminant = (b * b) - (4 * a * c);
		
		if( discriminant < 0 )
		{
			return false;
		}
		
		// From here the roots come from the form q = -(b + sign(b)*sqrt(d))/2, with t0 = q/a and
		// t1 = c/q. This skips the subtraction of two nearly equal numbers that the plain
		// quadratic formula does when b is large.
		float r0 = Mathf.Sqrt(discriminant);
		float q;
		if (b < 0)
		{
			q = (-b - r0)/2;
		}
		else
		{
			q = (-b + r0)/2;
		}
		
		float t0 = q / a;
		float t1 = c / q;
		
		// The two roots come out in either order depending on the sign of b, so sort them so that
		// t0 is the nearer one.
		if(t0 > t1)
		{
			float temp = t0;
			t0 = t1;
			t1 = temp;
		}
		
		// Both roots are behind the ray origin, so the sphere lies wholly behind the ray.
		if( t1 < 0 )
		{
			return false;
		}
		
		// A negative t0 with a positive t1 means the origin is inside the sphere, so the exit
		// point t1 is the only hit ahead of the ray.
		if( t0 < 0 )
		{
			intersection = ray.GetPoint(t1) + sphereCenter;
			return true;
		}
		else
		{
			intersection = ray.GetPoint(t0) + sphereCenter;
			return true;
		}
	}

	/// <summary>
	/// Parses a <c>JsonPath</c> to a piece of data inside a JSON string, converting to <c>T</c>, or <c>null</c>
	/// </summary>
	/// <returns>The deeply nested data as the specified type, or <c>null</c></returns>
	/// <param name="jsonString">the JSON data as a <c>string</c></param>
	/// <param name="path">the <c>JsonPath</c> to the data</param>
	/// <param name="parser">the parser <c>Function</c> from <c>Object</c> to <c>T</c></param>
	/// <typeparam name="T">the type of the deep data</typeparam>
	public static T GetDeepJsonData<T>(string jsonString, string path, Func<object, T> parser) where T : class
	{
		if (string.IsNullOrEmpty(jsonString))
		{
			return null;
		}
		
		var reader = new JsonReader(jsonString);
		var data = reader.Deserialize<Dictionary<string, object>>();
		
		return GetDeepJsonData(data, path, parser);
	}

	/// <summary>
	/// Parses a <c>JsonPath</c> to a piece of data inside a <c>Dictionary</c> converting data, to type <c>T</c>, or <c>null</c>
	/// </summary>
	/// <returns>The deeply nested data as the desired type, or <c>null</c></returns>
	/// <param name="data">The JSON data in <c>Dictionary</c> form</param>
	/// <param name="path">The <c>JsonPath</c> to the nested data</param>
	/// <param name="parser">the parser <c>Function</c> from <c>Object</c> to <c>T</c></param>
	/// <typeparam name="T">the type of the deep data</typeparam>
	public static T GetDeepJsonData<T>(Dictionary<string, object> data, string path, Func<object, T> parser) where T : class
	{
		if (data == null || string.IsNullOrEmpty(path))
		{
			return null;
		}

		try
		{
			// Only the first node that matches path is used. A JsonPath exception is logged and
			// gives null.
			JsonPath.JsonPathNode node = JsonPath.JsonPathContext.Default.SelectNodes(data, path).FirstOrDefault();
			if (node != null && node.Value != null)
			{
				return parser(node.Value);
			}
			else
			{
				return null;
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message);
			return null;
		}
	}

	/// <summary>
	/// Plays the sound using the user-set value for volume in options
	/// </summary>
	/// <param name="clip">The AudioClip to be played</param>
	public static void PlaySound(AudioClip clip)
	{
		if (clip != null && PlayerGameSettingsManager.Instance.Settings != null)
		{
			NGUITools.PlaySound(clip, PlayerGameSettingsManager.Instance.Settings.GameVolume);
		}
	}

	/// <summary>
	/// Gets the device identifier.  Saves the id to disk for subsequent runs
	/// </summary>
	/// <returns>The device identifier as a <c>DeviceId</c> object</returns>
	public static DeviceId GetDeviceId()
	{
		// The id is read once per run and then cached in a static field. PlayerPrefs keeps it
		// across launches, so later runs reuse the stored value.
		if (m_deviceId == null)
		{
			// first try to load from disk cache
			var savedId = PlayerPrefs.GetString(s_deviceIdName, null);
			if (string.IsNullOrEmpty(savedId))
			{
				// if there is no cached device id try to get id from device
				savedId = SystemInfo.deviceUniqueIdentifier;
				
				// save a copy of the device id to disk
				PlayerPrefs.SetString(s_deviceIdName, savedId);
			}
			
			// create the device id
			m_deviceId = new DeviceId(savedId);
		}
		
		return m_deviceId;
	}
	
	/// <summary>
	/// Launches the app store review request.
	/// </summary>
	public static void AskForReview()
	{
		// The launch count and the hours between requests come from the app data definitions. The
		// hours value is passed for both hour arguments.
		EtceteraAndroid.askForReview( 
		                             OnlineDefines.AppDataDefinitions.LaunchesBeforeAskForReview,
		                             OnlineDefines.AppDataDefinitions.HoursBetweenReviewRequests,
		                             OnlineDefines.AppDataDefinitions.HoursBetweenReviewRequests,
		                             "Avast!", // dialoge title
		                             "Would you like to review Age of Booty: Tactics?",
		                             false );  // Google Play Leave a Review button
	}

	/// <summary>
	/// Returns whether the specified ulong x is a power of two.
	/// </summary>
	/// <returns>True if the number is a power of two.  False otherwise.</returns>
	/// <param name="x">ulong to tests for power of two property.</param>
	public static bool IsPowerOfTwo(ulong x)
	{
		// A power of two has exactly one bit set, so clearing the lowest set bit with x & (x - 1)
		// leaves zero. For example, 8 & 7 = 0, but 6 & 5 = 4. Zero is excluded by the first test.
		return (x != 0) && ((x & (x - 1)) == 0);
	} 

	///<summary> Creates an array of integers of the given size containing the first 'n' integers in a random order.  Constructs an array of size n, and places the integers [0,n) in a random order </summary>
	///<param name="n"> size of the array of return random integers</param>
	public static int[] Shuffle(int n)
	{
		// Each pass takes a random element out of the pool of values still unused, so every value
		// in [0, n) appears exactly once. For example, n = 3 might give {2, 0, 1}. If n is 0, an
		// empty array is returned.
		int[] arr = new int[n];
		List<int> dlist = new List<int>(n);
		for (int i = 0; i < n; i++)
		{
			dlist.Add(i);//Create lists of 0 to n.
		}
		for (int i = 0; i < n; i++)
		{
			// The int overload of Random.Range excludes its upper bound, so cur is always a valid
			// index into dlist.
			int cur = UnityEngine.Random.Range(0,dlist.Count);
			arr[i] = dlist[cur];
			dlist.RemoveAt(cur);
		}
		return arr;
	}
	
	/// <summary>
	/// Returns the delay in seconds shown before a character when text is revealed. Punctuation
	/// gets 0.025, a space 0.01, and any other character 0.005.
	/// </summary>
	public static float GetTimeForCharacter(char c)
	{
		char[] puncChars = {'.', ',', '?', '!', ':', ';'};
		
		foreach (char theChar in puncChars)
		{
			if (theChar == c)
			{
				return c_puncuationTime;
			}
		}
		
		if (c == ' ')
		{
			return c_spaceTime;
		}
		
		return c_characterTime;
	}

	/// <summary>
	/// Puts the file on the bug upload server
	/// </summary>
	public static IEnumerator UploadFiles(string filePath)
	{
		byte[] data = System.IO.File.ReadAllBytes(filePath);
		var request = new HttpRequest(OnlineDefines.UriBugUploadServer);

		String resource = String.Format(OnlineDefines.UriBugUploadPathFormatString, System.IO.Path.GetFileName(filePath));
		Single timeoutSeconds = 60.0f;
		WebHeaders headers = new WebHeaders();
		HttpRequest.Param[] parameters = null;
		bool uploadAttemptFinished = false;

		// The callback only raises a flag. The coroutine below waits each frame until the flag is
		// set, whether the upload succeeded or failed.
		request.Put<HttpResponse>(resource, headers, parameters, data, timeoutSeconds, delegate(String responseText, BackendError error)
		{
			HttpResponse response = new HttpResponse(responseText, error);
			uploadAttemptFinished = true;
			return response;
		});
		
		while (!uploadAttemptFinished)
		{
			yield return new WaitForEndOfFrame();
		}
	}

	/// <summary>
	/// Returns the first index in <c>container</c> where <c>test(container[i])</c> holds true, or <c>-1</c>
	/// </summary>
	/// <returns>The index of.</returns>
	/// <param name="container">The container to be searched</param>
	/// <param name="test">The test function</param>
	/// <typeparam name="T">The container's value type</typeparam>
	public static int IndexOf<T>( IEnumerable<T> container, Func<T, bool> test )
	{
		int index = 0;
		
		// Returns the position counted by enumeration order, and -1 if nothing matches or the
		// container is empty.
		foreach( T obj in container )
		{
			if( test( obj ) )
			{
				return index;
			}
			
			++index;
		}

		return -1;
	}
}
