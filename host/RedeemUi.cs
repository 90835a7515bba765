using UnityEngine;
using UnityEngine.UI;

// The support-code redeem: CodeRedeemController, its code field and Redeem button on the options screen, and the
// result panels' back buttons. customerSupportURL keeps the class's own default unless the run sets it (--set).
public static class RedeemUi
{
	public static void Build(CodeRedeemController redeem, MenuController menu)
	{
		string url = EnvironmentController.stringForKey("customerSupportURL");
		if (!string.IsNullOrEmpty(url)) redeem.customerSupportURL = url;
		Transform options = Ui.panels["OptionsPanel"].transform;
		InputField code = UiBuilder.Node("RedeemCode", options, 600, 100).AddComponent<InputField>();
		UiBuilder.Button("Redeem", options, () => redeem.redeemCustomerSupportCode(code.text));
		foreach (string p in new[] { "RedeemSuccessPanel", "RedeemAlreadyClaimed", "RedeemErrorPanel" })
			UiBuilder.Button(p.Replace("Panel", "") + "Back", Ui.panels[p].transform, () => { menu.hidePanelWithName(p); menu.hidePanelWithName("darkDrop"); });
	}
}
