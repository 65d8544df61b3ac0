/*
 * Declares callback signatures shared across the app: notifications when a person, location,
 * address, group or selection changes, text and switch updates, progress and relationship
 * reporting, and geo-data, image and web-server results.
 */
using Families.Data;
using System.Collections.Generic;

public delegate void CallbackDelegate();

public delegate void PersonSelected(Person person);
public delegate void LocationSelected(LocationInfo locationInfo);
public delegate void AddressSelected(Address address);
public delegate void HashtagSelected(Hashtag hashtag);
public delegate void SelectionChanged(int selection);
public delegate void SelectionsChanged(List<string> selections);
public delegate void UpdateSwitchDelegate(object sender, bool on);
public delegate void UpdateTextDelegate(string text);
public delegate void UpdateDelegate(object item, int action);
public delegate bool ProgressCallback(string title, string message);
public delegate bool RelationshipCallback(string title, int number);
public delegate void ProgressValueCallback(double progress);
public delegate void UpdateGeoDataDelegate(GeoData geoData);

namespace Families
{
    /// <summary>
    /// These four sit in the Families namespace, while the ones above are global and need no using
    /// directive.
    /// </summary>
    public delegate void ImageSelected(System.IO.Stream stream);
    public delegate void SelectionChanged2(int itemSelection, int subitemSelection);
    public delegate void UpdateView();
    public delegate void WebServerCallback(string message, bool completed);
}
