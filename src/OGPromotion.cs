/*
 * Redeems promotion codes. Redeem opens a native keyboard. The code the player enters is
 * upper-cased and looked up in PlayerPrefs, where a stored 1 means this device already redeemed
 * it. Otherwise the RedeemApi coroutine posts the sku and code to the server, and ApiResponse
 * turns the JSON reply into a single call of the stored callback with a set of outcome flags. The
 * callback lives in a field from Redeem until the reply arrives. A successful redemption writes
 * the code back to PlayerPrefs, and a debug menu can start the flow with a handler that shows one
 * alert per outcome.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using static TechMgr;
using UnityEngine;
using UnityEngine.UI;

public class OGPromotion : BasePlugin, IOGPromotion
{
	/// <summary>
	/// Set by Redeem and read by the keyboard and network handlers. RedeemApi clears it once a
	/// request finishes, so each new redemption must pass its callback through Redeem again.
	/// </summary>
	private OGPromotionDel m_callback;

	public OGPromotion()
	{
	}

	public override void Init()
	{
	}

	/// <summary>
	/// Unless both OGKey switches are on, this only logs and never calls onRedeemComplete.
	/// </summary>
	public void Redeem(OGPromotionDel onRedeemComplete)
	{
		if (!OGKey.EnableAllTech || !OGKey.EnableOGPromotion)
		{
			Debug.Log("[OGPromotion] Redeem :: EnableAllTech or EnableOGPromotion false");
		}
		else
		{
			m_callback = onRedeemComplete;
			string empty = string.Empty;
			// In the editor the keyboard opens with a fixed code already filled in; on devices it
			// starts empty.
			if (Application.isEditor)
			{
				empty = "XRH7UZZH";
			}
			TechMgr.NativeHelper.OpenKeyboard(empty, new OnKeyboardDoneEvent(HandleOnKeyboardDoneEvent), TouchScreenKeyboardType.Default, true, false, false, false, string.Empty);
		}
	}

	private void HandleOnKeyboardDoneEvent(string text)
	{
		// The key matches the upper-cased code that ApiResponse stores on success, so "abc" and
		// "ABC" share one entry. An unknown key reads 0, which converts to false.
		bool flag = Convert.ToBoolean(PlayerPrefs.GetInt(text.ToUpper()));
		if (flag)
		{
			if (m_callback != null)
			{
				// Reports the code as already used (third argument) without contacting the server.
				// m_callback is not cleared on this path.
				m_callback(text, false, true, false, false, false, 0, false, string.Empty, 1, "coin");
			}
		}
		else
		{
			// Stopping by name first keeps at most one request running, so a second entry cancels
			// the pending one.
			base.StopCoroutine("RedeemApi");
			base.StartCoroutine("RedeemApi", text.ToUpper());
		}
	}

	private IEnumerator RedeemApi(string promotion_code)
	{
		string url = OGKey.OGServerApiPath + "/promotion/redeem";
		WWWForm form = new WWWForm();
		form.AddField("sku", OGKey.Sku);
		form.AddField("promotion_code", promotion_code);
		// Copies the form's own headers, such as its content type, so the api_key can be sent
		// alongside them.
		Dictionary<string, string> headers = new Dictionary<string, string>(form.headers);
		headers.Add("api_key", OGKey.OGServerApiKey);
		using (WWW www = new WWW(url, form.data, headers))
		{
			if (base.LogEnabled)
			{
				Debug.Log(url);
			}
			yield return www;
			// Both transport failure branches report a plain failure with every flag false.
			if (!string.IsNullOrEmpty(www.error))
			{
				Debug.LogError("[OGPromotion] :: VerifyPromotion - HTTP www.error = " + www.error);
				if (m_callback != null)
				{
					m_callback(promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
				}
			}
			else if (string.IsNullOrEmpty(www.text))
			{
				Debug.LogError("[OGPromotion] :: VerifyPromotion - no HTTP response");
				if (m_callback != null)
				{
					m_callback(promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
				}
			}
			else
			{
				ApiResponse(promotion_code, www.text);
			}
		}
		// Runs after every outcome, including errors, and only after ApiResponse has already used
		// the callback.
		m_callback = null;
		yield return null;
	}

	private void ApiResponse(string promotion_code, string httpRes)
	{
		if (base.LogEnabled)
		{
			Debug.Log(httpRes);
		}
		// The cast gives null when the text is not a JSON object, and that case reports plain
		// failure.
		Dictionary<string, object> dictionary = Json.Deserialize(httpRes) as Dictionary<string, object>;
		if (dictionary == null)
		{
			Debug.LogError("[OGPromotion] :: VerifyPromotion - Json Deserialize Fail");
			if (m_callback != null)
			{
				m_callback(promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
			}
		}
		else
		{
			// Flags are checked in a fixed order: isSuceess, isDifferentSku, isDisableCode,
			// isExceed, isExpired. The first true one picks the callback, and a missing or
			// unparseable field is logged and counts as false. For example, a reply with isSuceess
			// false, isDifferentSku absent, isDisableCode false and isExceed true with
			// code_redemption_quantity 50 yields a callback with isExceed true and 50.
			bool flag = false;
			try
			{
				flag = Convert.ToBoolean(dictionary["isSuceess"]);
			}
			catch (KeyNotFoundException ex)
			{
				Debug.LogWarning(ex.ToString());
			}
			catch (NullReferenceException ex2)
			{
				Debug.LogWarning(ex2.ToString());
			}
			catch (FormatException ex3)
			{
				Debug.LogWarning(ex3.ToString());
			}
			if (!flag)
			{
				bool flag2 = false;
				try
				{
					flag2 = Convert.ToBoolean(dictionary["isDifferentSku"]);
				}
				catch (KeyNotFoundException ex4)
				{
					Debug.LogWarning(ex4.ToString());
				}
				catch (NullReferenceException ex5)
				{
					Debug.LogWarning(ex5.ToString());
				}
				catch (FormatException ex6)
				{
					Debug.LogWarning(ex6.ToString());
				}
				if (flag2)
				{
					if (m_callback != null)
					{
						// The fourth argument marks a code that belongs to a different sku.
						m_callback(promotion_code, false, false, true, false, false, 0, false, string.Empty, 1, "coin");
					}
				}
				else
				{
					bool flag3 = false;
					try
					{
						flag3 = Convert.ToBoolean(dictionary["isDisableCode"]);
					}
					catch (KeyNotFoundException ex7)
					{
						Debug.LogWarning(ex7.ToString());
					}
					catch (NullReferenceException ex8)
					{
						Debug.LogWarning(ex8.ToString());
					}
					catch (FormatException ex9)
					{
						Debug.LogWarning(ex9.ToString());
					}
					if (flag3)
					{
						if (m_callback != null)
						{
							// The fifth argument marks a disabled code.
							m_callback(promotion_code, false, false, false, true, false, 0, false, string.Empty, 1, "coin");
						}
					}
					else
					{
						bool flag4 = false;
						try
						{
							flag4 = Convert.ToBoolean(dictionary["isExceed"]);
						}
						catch (KeyNotFoundException ex10)
						{
							Debug.LogWarning(ex10.ToString());
						}
						catch (NullReferenceException ex11)
						{
							Debug.LogWarning(ex11.ToString());
						}
						catch (FormatException ex12)
						{
							Debug.LogWarning(ex12.ToString());
						}
						if (flag4)
						{
							// Stays 0 if the count is missing or cannot be converted.
							int code_redemption_quantity = 0;
							try
							{
								code_redemption_quantity = Convert.ToInt32(dictionary["code_redemption_quantity"]);
							}
							catch (KeyNotFoundException ex13)
							{
								Debug.LogWarning(ex13.ToString());
							}
							catch (NullReferenceException ex14)
							{
								Debug.LogWarning(ex14.ToString());
							}
							catch (FormatException ex15)
							{
								Debug.LogWarning(ex15.ToString());
							}
							if (m_callback != null)
							{
								m_callback(promotion_code, false, false, false, false, true, code_redemption_quantity, false, string.Empty, 1, "coin");
							}
						}
						else
						{
							bool flag5 = false;
							try
							{
								flag5 = Convert.ToBoolean(dictionary["isExpired"]);
							}
							catch (KeyNotFoundException ex16)
							{
								Debug.LogWarning(ex16.ToString());
							}
							catch (NullReferenceException ex17)
							{
								Debug.LogWarning(ex17.ToString());
							}
							catch (FormatException ex18)
							{
								Debug.LogWarning(ex18.ToString());
							}
							if (flag5)
							{
								string promotion_expiry_date = string.Empty;
								try
								{
									promotion_expiry_date = Convert.ToString(dictionary["promotion_expiry_date"]);
								}
								catch (KeyNotFoundException ex19)
								{
									Debug.LogWarning(ex19.ToString());
								}
								catch (NullReferenceException ex20)
								{
									Debug.LogWarning(ex20.ToString());
								}
								catch (FormatException ex21)
								{
									Debug.LogWarning(ex21.ToString());
								}
								if (m_callback != null)
								{
									// The eighth and ninth arguments carry the expiry flag and the
									// date text exactly as the server sent it.
									m_callback(promotion_code, false, false, false, false, false, 0, true, promotion_expiry_date, 1, "coin");
								}
							}
							else if (m_callback != null)
							{
								// No recognised reason, so this is a plain failure, which the
								// debug handler shows as an invalid code.
								m_callback(promotion_code, false, false, false, false, false, 0, false, string.Empty, 1, "coin");
							}
						}
					}
				}
			}
			else
			{
				// The defaults of 1 and "coin" apply only when a field is missing or throws one of
				// the caught exceptions.
				int reward_quantity = 1;
				try
				{
					reward_quantity = Convert.ToInt32(dictionary["reward_quantity"]);
				}
				catch (KeyNotFoundException ex22)
				{
					Debug.LogWarning(ex22.ToString());
				}
				catch (NullReferenceException ex23)
				{
					Debug.LogWarning(ex23.ToString());
				}
				catch (FormatException ex24)
				{
					Debug.LogWarning(ex24.ToString());
				}
				string reward_currency = "coin";
				try
				{
					reward_currency = Convert.ToString(dictionary["reward_currency"]);
				}
				catch (KeyNotFoundException ex25)
				{
					Debug.LogWarning(ex25.ToString());
				}
				catch (NullReferenceException ex26)
				{
					Debug.LogWarning(ex26.ToString());
				}
				catch (FormatException ex27)
				{
					Debug.LogWarning(ex27.ToString());
				}
				if (m_callback != null)
				{
					m_callback(promotion_code, true, false, false, false, false, 0, false, string.Empty, reward_quantity, reward_currency);
				}
				// Stored after the callback runs, this marks the code redeemed on this device, so
				// the next entry of it is answered by HandleOnKeyboardDoneEvent without a request.
				PlayerPrefs.SetInt(promotion_code, 1);
			}
		}
	}

	public override void _RegisterBackdoor()
	{
		// Menu entries are added only when both OGKey switches are on.
		if (OGKey.EnableAllTech && OGKey.EnableOGPromotion)
		{
			Backdoor.AddTitle("[ OGPromotion ]");
			if (!OGKey.EnableAllTech || !OGKey.EnableOGPromotion)
			{
				Backdoor.AddButton(string.Empty, OnBD_Empty);
			}
			else
			{
				Backdoor.AddButton("Enable/Disable Logs", OnBD_EnableLogs);
				Backdoor.AddSpacing();
				Backdoor.AddButton("Promotion Code", OnBD_RedeemPromotionAPI);
				Backdoor.AddSpacing();
			}
		}
	}

	private void OnBD_Empty()
	{
		Backdoor.SetStatus("EnableAllTech or EnableOGPromotion false");
	}

	private void OnBD_EnableLogs()
	{
		// Toggles the plugin's log flag and shows its new value in the menu status.
		m_logEnabled = !m_logEnabled;
		Backdoor.SetStatus("Promotion Log Enabled = " + m_logEnabled);
	}

	private void OnBD_RedeemPromotionAPI()
	{
		// Starts the same keyboard and server flow a caller would, with alerts as the result.
		Redeem(new OGPromotionDel(HandleOGPromotionDel));
	}

	/// <summary>
	/// Shows one alert per outcome, checking isExceed, then isExpired, then isUsed. Different-sku
	/// and disabled-code results fall through to the invalid-code message.
	/// </summary>
	private void HandleOGPromotionDel(string promotion_code, bool isSuceess, bool isUsed = false, bool isDifferentSku = false, bool isDisableCode = false, bool isExceed = false, int code_redemption_quantity = 0, bool isExpired = false, string promotion_expiry_date = "", int reward_quantity = 1, string reward_currency = "coin")
	{
		if (!isSuceess)
		{
			if (isExceed)
			{
				TechMgr.NativeHelper.ShowAlert("Code is no longer redeemable", "Sorry, this code has exceeded it's redeemable limit of " + code_redemption_quantity + ".\nStay tune to our Facebook Page for new promotion codes!", "OK", null);
			}
			else if (isExpired)
			{
				TechMgr.NativeHelper.ShowAlert("Code is no longer redeemable", "Sorry, this code has expired.\nExpiry Date: " + promotion_expiry_date + ".\nStay tune to our Facebook Page for new promotion codes!", "OK", null);
			}
			else if (isUsed)
			{
				TechMgr.NativeHelper.ShowAlert("Code already redeemed", "Sorry, this code is already redeemed.\nStay tune to our Facebook Page for new promotion codes!", "OK", null);
			}
			else
			{
				TechMgr.NativeHelper.ShowAlert("Code is Invalid", "Sorry, the code you entered is invalid. Please check again.\nStay tune to our Facebook Page for new promotion codes!", "OK", null);
			}
		}
		else if (string.Equals(reward_currency, "coin", StringComparison.OrdinalIgnoreCase))
		{
			TechMgr.NativeHelper.ShowAlert("Code Redemption Successful", "Your promotion code is redeemed successfully\nWe have added " + reward_quantity + " coins for you! Enjoy and share this game!", "OK", null);
		}
		else
		{
			// Quantity and currency are joined with no space, so 5 and "gem" read "5gem".
			TechMgr.NativeHelper.ShowAlert("Code Redemption Successful", "Your promotion code is redeemed successfully. We have added " + reward_quantity + reward_currency + " for you! Enjoy and share this game!", "OK", null);
		}
	}
}
