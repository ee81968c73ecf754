/*
 * City picker panel. On start it loads a province and city list from the "city" resource and shows
 * one recommended button per province, labelled with that province's first city. As the user types
 * in the input field, it filters all cities. Choosing a recommended button or a search result
 * builds a "province,city" string in str_location and calls Back. Back resets the panel, passes
 * the string to the parent's GetUserInfo.LocationInfoChange, hides this panel and clears both the
 * string and the input. The parent must carry a GetUserInfo, because Back reaches it through
 * transform.parent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GatLocation : MonoBehaviour
{

    //标题文本
    private Text text;
    /// <summary>
    /// Heading shown above the recommended list; STR_QB replaces it while search results are
    /// visible, and Back restores this one.
    /// </summary>
    const string STR_TJ = "推荐城市 ：";
    const string STR_QB = "全部城市 ：";


    //全市列表
    LocationList locationList;
    //返回
    public Button btn_back;

    //推荐城市
    private Transform content;
    //搜索内容
    private Transform content_seek;
    //最终位置
    public string str_location;
    //输入框
    public InputField if_location;
    //推荐城市btn列表
    public List<Button> listbtn = new List<Button>();
    /// <summary>
    /// Child objects are found by fixed paths, so the prefab hierarchy must use these names. The
    /// city list is loaded before RecommendCity runs, since that method reads locationList.
    /// </summary>
    void Start()
    {
        //推荐城市
        text = transform.Find("Image/Text").GetComponent<Text>();
        text.text = STR_TJ;

        //LoadJson
        // A null result leaves the recommended list empty, since RecommendCity checks locationList
        // before building buttons.
        locationList = LoadJson.LoadJsonFromFile<LocationList>("city");


        //content
        content = transform.Find("ScrollView/Content");

        //content_seek
        content_seek = transform.Find("ScrollView_Seek");
        //返回
        btn_back = transform.Find("NavigationBar/Btn_back").GetComponent<Button>();
        btn_back.onClick.AddListener(() => Back());
        btn_back.onClick.AddListener(Back);

        if_location = transform.Find("InputField").GetComponent<InputField>();
        if_location.onValueChanged.AddListener(OnInputFieldChangeEvent);

        RecommendCity();
    }


    void RecommendCity()
    {
        // "Item" is a hidden template; each clone is activated and parented under content.
        GameObject item = transform.Find("Item").gameObject;
        if (locationList != null)
        {
            for (int i = 0; i < locationList.provinces.Count; i++)
            {
                GameObject insItem = GameObject.Instantiate<GameObject>(item, content);
                insItem.SetActive(true);
                // Only the first city of each province is used, so every province needs at least
                // one city; for provinces A (cities X, Y) and B (Z) the buttons read X and Z.
                insItem.transform.Find("Text").GetComponent<Text>().text = locationList.provinces[i].citys[0].citysName;

                // listbtn's index equals the province index i, which BtnAddEvent relies on to find
                // the button just added.
                listbtn.Add(insItem.GetComponent<Button>());
                Debug.Log(insItem);
                Debug.Log(i + "                     *****************************************");
                Debug.Log(insItem.GetComponent<Button>());
                BtnAddEvent(i);
            }
        }
    }

    void BtnAddEvent(int index)
    {
        Debug.Log(listbtn[index]);
        // The lambda captures the parameter index rather than the loop variable, so each button
        // keeps its own value.
        listbtn[index].onClick.AddListener(() => OnLocationBtnsClick(index));
    }

    void OnLocationBtnsClick(int index)
    {
        // The button's label is read back and searched for as a substring of every city name; a
        // hit builds "province,city" and hands it to Back.
        string s = listbtn[index].transform.Find("Text").GetComponent<Text>().text;
        for (int i = 0; i < locationList.provinces.Count; i++)
        {
            for (int j = 0; j < locationList.provinces[i].citys.Count; j++)
            {
                if (locationList.provinces[i].citys[j].citysName.Contains(s))
                {
                    str_location = locationList.provinces[i].provinceName + "," + locationList.provinces[i].citys[j].citysName;
                    Back();
                    return;
                }
            }
        }
    }

    /// <summary>
    /// Every change rebuilds the results. Empty text restores the recommended view. Otherwise old
    /// results are destroyed, and a button is cloned from "Item_seek" for every city whose name
    /// contains the text.
    /// </summary>
    void OnInputFieldChangeEvent(string str)
    {
        content_seek.gameObject.SetActive(false);
        content.parent.gameObject.SetActive(true);
        GameObject nullCity = content_seek.transform.Find("NollCity").gameObject;
        GameObject contents = content_seek.transform.Find("Content_seek").gameObject;
        Debug.Log(str);

        // The recommended view was already re-shown above, so clearing the field just restores the
        // heading and leaves the search panel hidden.
        if (string.IsNullOrEmpty(str))
        {
            text.text = STR_TJ;
            return;
        }

        if (content_seek.childCount > 0)
        {
            for (int i = 0; i < contents.transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount stays constant
                // during this loop and every old result is removed.
                Destroy(contents.transform.GetChild(i).gameObject);
            }
        }
        GameObject item = transform.Find("Item_seek").gameObject;
        // s only records whether anything matched; it ends as the last match, and empty means no
        // results.
        string s = string.Empty;
        for (int i = 0; i < locationList.provinces.Count; i++)
        {
            for (int j = 0; j < locationList.provinces[i].citys.Count; j++)
            {

                if (locationList.provinces[i].citys[j].citysName.Contains(str))
                {
                    // tempStr is declared inside the loop, so each button's lambda captures its
                    // own "province,city"; typing text shared by two city names gives two buttons
                    // with different values.
                    string tempStr = locationList.provinces[i].provinceName + "," + locationList.provinces[i].citys[j].citysName;
                    s = tempStr;

                    GameObject insItem = GameObject.Instantiate<GameObject>(item, contents.transform);
                    insItem.gameObject.SetActive(true);
                    insItem.transform.Find("Text").GetComponent<Text>().text = tempStr;

                    insItem.GetComponent<Button>().onClick.AddListener(() =>
                    {
                        str_location = tempStr;
                        Back();
                    });
                }
            }
        }
        content_seek.gameObject.SetActive(true);
        content.parent.gameObject.SetActive(false);
        text.text = STR_QB;
        // Shows the NollCity placeholder instead of the result list when no city matched.
        if (string.IsNullOrEmpty(s))
        {
            nullCity.SetActive(true);
            contents.SetActive(false);
        }
        else
        {
            contents.SetActive(true);
            nullCity.SetActive(false);
        }
    }

    /// <summary>
    /// str_location is passed to the parent before being cleared. Setting if_location to empty
    /// fires OnInputFieldChangeEvent with empty text, which only resets the heading.
    /// </summary>
    void Back()
    {
        content_seek.gameObject.SetActive(false);
        text.text = STR_TJ;
        content.parent.gameObject.SetActive(true);
        transform.parent.GetComponent<GetUserInfo>().LocationInfoChange(str_location);
        gameObject.SetActive(false);
        str_location = string.Empty;
        if_location.text = string.Empty;
    }

}
