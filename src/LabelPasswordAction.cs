using BrileVel.Utility;
using UnityEngine;

public class LabelPasswordAction : MonoBehaviour {

    private void Start() {
    }
    // Update is called once per frame
    private void Update() {
    }

    private void OnClick() {

        //点击时判断 密码框的 内容时候是纯数字 不是的话  为空
        GetComponent<UIInput>().value = Utils.IsNumericString(GetComponent<UIInput>().value) ? GetComponent<UIInput>().value : string.Empty;

    }
    private void OnPress() ////按下时做的事情
    {
        //按下时判断 密码框的 内容时候是纯数字 不是的话  为空
        GetComponent<UIInput>().value = Utils.IsNumericString(GetComponent<UIInput>().value) ? GetComponent<UIInput>().value : string.Empty;
        print("is_Onpress");
    }
}
