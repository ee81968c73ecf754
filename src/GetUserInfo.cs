/*
 * Profile setup screen that collects sex from two toggles, grade from a dropdown, and region from
 * either the GatLocation child panel or a GPS reverse lookup. Start launches the device location
 * service, and Update polls it every frame until a non-zero coordinate arrives. It then runs
 * MyLocation once to request an address and stops the service. Both location paths write
 * userAddrProvince, userAddrCity, userAddress and the button label, so whichever finishes last
 * wins. The OK button sends the collected fields through ServerEvent.CompleteUser and destroys
 * this screen.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GetUserInfo : MonoBehaviour
{
    //用户ID
    public string userId;
    //用户设置按钮：
    public Button btn_location;
    public Dropdown dropdown_grade;


    //用户设置信息
    public Text text_grade, text_location;


    //关于位置：
    private LocationService locationService;
    private LocationServiceStatus locationServiceStatus;
    private LocationInfo locationInfo;
    private bool isEnabledByUser;
    private float latitude, longitude;
    private bool islocation;
    //位置面板
    public GameObject gatLocationPanel;
    //用户位置信息
    public string userAddrProvince;
    public string userAddrCity;
    //用户性别
    public string userSex = "男";
    public Toggle tog_boy, tog_girl;
    //确定按钮
    public Button btn_ok;

    #region 请求参数
    //地址
    public string userAddress = "北京";
    //年级
    public string userGrade = "初一";
    #endregion
    /// <summary>
    /// Children are located in Awake so the fields exist before Start wires their listeners; the
    /// picker panel starts hidden until the location button opens it.
    /// </summary>
    void Awake()
    {
        btn_location = transform.Find("Bg/btn_GetLocation").GetComponent<Button>();
        text_location = btn_location.transform.Find("Text_location").GetComponent<Text>();
        dropdown_grade = transform.Find("Bg/btn_GetGrade").GetComponent<Dropdown>();
        dropdown_grade.onValueChanged.AddListener(ClassInfoChange);
        // Clears the caption so no grade appears chosen, while userGrade keeps its initial value
        // until the dropdown changes.
        dropdown_grade.captionText.text = string.Empty;

        tog_boy = transform.Find("Bg/Boy/Tog_Boy").GetComponent<Toggle>();
        tog_girl = transform.Find("Bg/Girl/Tog_Girl").GetComponent<Toggle>();
        btn_ok = transform.Find("Button").GetComponent<Button>();
        
        gatLocationPanel = transform.Find("GetLocation").gameObject;
        gatLocationPanel.SetActive(false);
    }
    void Start()
    {
        //位置按钮
        btn_location.onClick.AddListener(OnLocationClick);
        tog_boy.onValueChanged.AddListener((bool a) => OnToggleValueChanged(tog_boy));
        tog_girl.onValueChanged.AddListener((bool a) => OnToggleValueChanged(tog_girl));
        btn_ok.onClick.AddListener(OnBtnClick);

        locationService = Input.location;
        isEnabledByUser = locationService.isEnabledByUser;
        locationServiceStatus = locationService.status;
        // Starts the service with a desired accuracy and update distance of 1 metre each;
        // islocation then lets Update poll it.
        locationService.Start(1, 1);
        islocation = true;

    }
    void OnLocationClick()
    {
        gatLocationPanel.SetActive(true);
    }
    void OnClassClick()
    {

    }

    void OnBtnClick()
    {
        // Sends the field values as they stand at click time; Destroy then removes the whole
        // screen, including the picker panel.
        ServerEvent.CompleteUser(userId, userSex, userAddrProvince, userAddrCity, userGrade, string.Empty, string.Empty);
        Destroy(gameObject);
    }
    IEnumerator MyLocation()
    {
        // Coordinates are joined as "latitude,longitude" into the query of a reverse-geocoding
        // request that asks for JSON output.
        string gps = latitude + "," + longitude;
        string url = "http://api.map.baidu.com/geocoder?location=" + gps + "&output=json";
        WWW www = new WWW(url);
        yield return www;
        Debug.Log("位置已经确定");
        // An empty reply leaves the previous address fields unchanged.
        if (!string.IsNullOrEmpty(www.text))
        {
            UserLocationData info = JsonUtility.FromJson<UserLocationData>(www.text);
            // The label joins formatted_address and city; the province comes from addressComponent.
            string s = info.result.formatted_address + "," + info.result.addressComponent.city;
            text_location.text = s;

            userAddrProvince = info.result.addressComponent.province;
            userAddrCity = info.result.addressComponent.city;
            userAddress = s;
        }
    }
    void Update()
    {
        //监听位置
        if (islocation)
        {
            // 0,0 is treated as "no fix yet", so polling continues until lastData returns a
            // non-zero coordinate.
            if (latitude == 0 && longitude == 0)
            {
                locationInfo = locationService.lastData;
                latitude = locationInfo.latitude;
                longitude = locationInfo.longitude;
            }
            else
            {
                // Runs once: islocation is cleared in the same frame, so the request is not
                // repeated.
                StartCoroutine(MyLocation());
                //关闭定位功能：
                locationService.Stop();
                islocation = false;
            }
        }
    }

    /// <summary>
    /// Both toggles call this, and only the toggle turning on changes userSex. It matches by object
    /// name, so renaming the toggles stops it from working.
    /// </summary>
    void OnToggleValueChanged(Toggle tog)
    {
        if (tog.isOn)
        {
            if (tog.gameObject.name == "Tog_Boy")
            {
                userSex = "男";
            }
            if (tog.gameObject.name == "Tog_Girl")
            {
                userSex = "女";
            }
        }
    }

    /// <summary>
    /// Expects the "province,city" form that GatLocation builds, e.g. "A,B" gives province A and
    /// city B; the empty string sent by Back without a choice is ignored.
    /// </summary>
    public void LocationInfoChange(string str)
    {
        if (string.IsNullOrEmpty(str))
        {
            return;
        }
        string[] temp = str.Split(',');
        userAddrProvince = temp[0];
        userAddrCity = temp[1];
        userAddress = str;
        text_location.text = userAddress;
    }

    /// <summary>
    /// 当前选择年级
    /// </summary>
    public void ClassInfoChange(int classIndex)
    {
        // Maps dropdown indices 0 to 2 onto the three grade labels; any other index keeps the
        // previous grade.
        switch (classIndex)
        {
            case 0:
                userGrade = "初一";
                break;
            case 1:
                userGrade = "初二";
                break;
            case 2:
                userGrade = "初三";
                break;
            default:
                break;
        }
    }

}
