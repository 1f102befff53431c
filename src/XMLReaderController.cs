/*
 * Parses the bundled "address" XML resource into a province, city and area tree and caches it.
 * LoadXML builds the tree once and returns the same dictionary afterwards. ProName lists the
 * province names and returns null until LoadXML has run. Province and City expose their child
 * names as arrays rebuilt on each access.
 */
using UnityEngine;
using System.IO;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;

using mygame.framework;
using L = Lan;

public class XMLReaderController : Controller<XMLReaderController>
{

    private Dictionary<string, Province> ProviceList;

    public Dictionary<string, Province> LoadXML()
    {
        if (ProviceList != null)
        {
            return ProviceList;
        }
        ProviceList = new Dictionary<string, Province>();
        // Reads the resource through its ToString, which for a text asset yields the file's text.
        TextReader tr = new StringReader(Resources.Load("address").ToString());
        XDocument xmlTree = XDocument.Load(tr);
        LoadTreeNodes(xmlTree);
        return ProviceList;
    }

    public string[] ProName()
    {
        if (ProviceList == null)
        {
            return null;
        }
        List<string> proNameList = new List<string>();

        foreach (KeyValuePair<string, Province> pair in ProviceList)
        {
            proNameList.Add(pair.Value.Name);
        }

        return proNameList.ToArray();
    }

    private void LoadTreeNodes(XDocument xeRoot)
    {
        // Expected layout: a ProvinceCity root whose child element names are the province names.
        // Each province holds City elements with a Name attribute, and each city holds area
        // elements with Name and Id attributes.
        var nodes = xeRoot.Element("ProvinceCity").Elements().Select(item => new
        {
            ProvinceName = item.Name,
            Citys = item.Elements("City")
        });

        foreach (var item in nodes)
        {
            Province Pro = new Province();
            // The province name comes from the element's own tag name, not from an attribute.
            Pro.Name = item.ProvinceName.ToString();
            foreach (var item1 in item.Citys)
            {
                City City = new City();
                City.Name = item1.Attribute("Name").Value;
                var CityNodes = item1.Elements().Select(item2 => new
                {
                    AreaName = item2.Attribute("Name"),
                    AreaId = item2.Attribute("Id")
                });
                foreach (var item2 in CityNodes)
                {
                    Area Area = new Area();
                    Area.Name = item2.AreaName.Value;
                    Area.Id = item2.AreaId.Value;
                    // Dictionary.Add throws on a repeated area, city or province name, and a
                    // missing Name or Id attribute throws when its Value is read.
                    City.CityArea.Add(Area.Name, Area);
                }
                Pro.ProvinceCity.Add(City.Name,City);
            }
            ProviceList.Add(Pro.Name, Pro);
        }
    }
}

public class Province
{
    public string Name;
    public Dictionary<string, City> ProvinceCity = new Dictionary<string, City>();
    public string[] citys
    {
        get
        {
            List<string> str = new List<string>();
            foreach (KeyValuePair<string, City> item in ProvinceCity)
            {
                str.Add(item.Value.Name);
            }
            return str.ToArray();
        }
    }
}

public class City
{
    public string Name;
    public Dictionary<string,Area> CityArea = new Dictionary<string, Area>();
    public string[] areas
    {
        get
        {
            List<string> str = new List<string>();
            foreach (KeyValuePair<string, Area> item in CityArea)
            {
                str.Add(item.Value.Name);
            }
            return str.ToArray();
        }
    }
}

public class Area
{
    public string Name;
    public string Id;
}
