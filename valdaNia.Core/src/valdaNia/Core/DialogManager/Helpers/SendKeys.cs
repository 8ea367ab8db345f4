using System;
using System.Collections.Generic;
using System.Windows.Forms;
using valdaNia.Core.Helpers;
using valdaNia.Core.Interfaces;
using valdaNia.Core.WinApi.Declarations;

namespace valdaNia.Core.DialogManager.Helpers
{
	/// <summary>
	/// Extended Windows.Forms.SendKeys to send keys which can throttle with system resources
	/// </summary>
	public static class SendKeys
	{
		/// <summary>
		/// Sends the specified line.
		/// </summary>
		/// <param name="hwnd">Hwnd of the window to send keys to</param>
		/// <param name="line">Expressions e.g. "{A 15}{B}{VK_END}"</param>
		/// <param name="extraKeyCommandsHandler">Extra key commands handler</param>
		/// <exception cref="InvalidOperationException">Thrown if window handle not found</exception>
		public static void Send(IntPtr hwnd, string line, IExtraKeyCommandsHandler extraKeyCommandsHandler = null)
		{
			int repeatCount = 0;
			ControlWrapper control = new ControlWrapper(hwnd);
			foreach (string token in ParseExpression(line))
			{
				// Reset for each token, because ParseToken only changes it for curly-brace tokens.
				repeatCount = 1;
				int keyCode = ParseToken(token, ref repeatCount);
				switch (keyCode)
				{
					// -2 waits repeatCount seconds, for example {TIMEOUT 3} waits 3000 ms. With no
					// handler, the wait and the close command are both ignored.
					case -2:
						if (extraKeyCommandsHandler != null && repeatCount > 0)
							extraKeyCommandsHandler.Wait(repeatCount*1000);
						break;
					case -1:
						if (extraKeyCommandsHandler != null)
							extraKeyCommandsHandler.CloseDialogWindow();
						break;
					default:
						for (int j = 0; j < repeatCount; j++)
						{
							// A plain character is sent as its character code cast to Keys, so
							// letters are taken as the matching virtual-key codes.
							control.SendKey((Keys) keyCode);
						}
						break;
				}
			}
		}
		private static IEnumerable<string> ParseExpression(string expression)
		{
			var tokens = new List<string>();
			for (int i = 0; i <= expression.Length - 1; i++)
			{
				string str = expression.Substring(i, 1);
				int indexOfClosingBrace;
				int indexOfClosingCurvyBrace;
				switch (str)
				{
					case Constants.OpeningBrace:
						// A bracket token runs up to the next closing bracket; without one, the
						// opening character is sent as a single key.
						indexOfClosingBrace = expression.IndexOf(Constants.ClosingBrace, i);
						if (indexOfClosingBrace > i)
						{					
							tokens.Add(expression.Substring(i, indexOfClosingBrace - i + 1));
							i = indexOfClosingBrace;
						}
						else
						{
							tokens.Add(str);
						}
						break;
					case Constants.OpeningCurvyBrace:
						indexOfClosingCurvyBrace = expression.IndexOf(Constants.ClosingCurvyBrace, i);
						if (indexOfClosingCurvyBrace > i)
						{			
							tokens.Add(expression.Substring(i, indexOfClosingCurvyBrace - i + 1));
							i = indexOfClosingCurvyBrace;
						}
						else
						{
							tokens.Add(str);
						}
						break;
					default:
						tokens.Add(str);
						break;
				}
			}

			return tokens;
		}

		private static int ParseToken(string token, ref int repeatCount)
		{
			int result = 0;
			if (token.Length == 1)
			{
				result = token[0];
			}
			else if (token.Length > 1)
			{
				if (token.StartsWith(Constants.OpeningBrace) && token.EndsWith(Constants.ClosingBrace))
				{
					string key = token.Substring(1, token.Length - 2);
					// The bracket content must be a number and is used as a raw key code; anything
					// that fails to parse gives 0.
					Int32.TryParse(key, out result);
				}
				else if (token.StartsWith(Constants.OpeningCurvyBrace) && token.EndsWith(Constants.ClosingCurvyBrace))
				{
					string key = token.Substring(1, token.Length - 2);
					string[] elements = key.Split(new[] {' '});
					// The last space-separated element is the repeat count, for example "{TAB 3}"
					// gives 3. If that element is not a number, such as "{TAB}", the count is 1.
					if (!Int32.TryParse(elements[elements.Length - 1], out repeatCount))
					{
						repeatCount = 1;
					}
				    // Unknown names leave the result at 0, which Send passes on as key code 0.
				    switch (elements[0].ToUpperInvariant())
					{
						case Constants.VK_TAB:
							result = (int) VKeys.VK_TAB;
							break;
						case Constants.VK_LEFT:
							result = (int) VKeys.VK_LEFT;
							break;
						case Constants.VK_UP:
							result = (int) VKeys.VK_UP;
							break;
						case Constants.VK_RIGHT:
							result = (int) VKeys.VK_RIGHT;
							break;
						case Constants.VK_DOWN:
							result = (int) VKeys.VK_DOWN;
							break;
						case Constants.VK_HOME:
							result = (int) VKeys.VK_HOME;
							break;
						case Constants.VK_END:
							result = (int) VKeys.VK_END;
							break;
						case Constants.VK_PAGEUP:
							result = (int) VKeys.VK_PRIOR;
							break;
						case Constants.VK_PAGEDOWN:
							result = (int) VKeys.VK_NEXT;
							break;
						case Constants.VK_RETURN:
							result = (int) VKeys.VK_RETURN;
							break;
						case Constants.VK_INSERT:
							result = (int) VKeys.VK_INSERT;
							break;
						case Constants.VK_DELETE:
							result = (int) VKeys.VK_DELETE;
							break;
						case Constants.VK_BACKSPACE:
							result = (int) VKeys.VK_BACK;
							break;
						case Constants.VK_ESCAPE:
							result = (int) VKeys.VK_ESCAPE;
							break;
						case Constants.VK_CLOSEDIALOG:
							result = -1;
							break;
						case Constants.VK_TIMEOUT:
							result = -2;
							break;
					}
				}
			}

			return result;
		}
	}
}
