/*
 * Holds the program's UI language in a shared static setting and picks or converts display strings
 * to match it. RegisterToolTexts fills a table of four-language toolbar captions and then a table
 * mapping simplified-Chinese terms to English; lookups that depend on these tables need it to have
 * run first. SelectLocalized picks one caption from an array ordered English, simplified,
 * traditional, Korean. Translate keeps a simplified-Chinese term for sc, converts it to
 * traditional characters for tc, and looks up its English form for en and EUC_KR.
 */
using System.Collections;
using Microsoft.VisualBasic;

namespace Obvaza
{
	internal class Localizer
	{
		/// <summary>
		/// Maps each tool key to a four-element caption array ordered English, simplified Chinese,
		/// traditional Chinese, Korean, which is the index order SelectLocalized reads.
		/// </summary>
		public static SortedList ToolTexts = new SortedList();

		/// <summary>
		/// Keyed by simplified-Chinese term; Translate returns the English value only on an exact
		/// key match, so a term with anything appended comes back unchanged.
		/// </summary>
		public static SortedList SimplifiedToEnglish = new SortedList();

		/// <summary>
		/// Recognized values are sc, tc, en and EUC_KR; any other value makes Translate return its
		/// input and SelectLocalized return an empty string for arrays of two or more.
		/// </summary>
		public static string Language = "EUC_KR";

		/// <summary>
		/// Uses indexer assignment, so calling it again replaces existing entries instead of
		/// throwing; it ends by registering the term table that Translate needs for en and EUC_KR.
		/// </summary>
		public static void RegisterToolTexts()
		{
			Localizer.ToolTexts["tool_OpenVideo"] = new string[] { "Open Video", "打开设备", "開啟設備", "미리보기" };
			Localizer.ToolTexts["tool_CapPic"] = new string[] { "Capture Picture", "采图", "采圖", "사진찍기" };
			Localizer.ToolTexts["tool_FilePic"] = new string[] { "Open Image", "打开图片", "打開圖片", "사진 열기" };
			Localizer.ToolTexts["tool_FileVideo"] = new string[] { "Open Video", "打开视频", "打開視頻", "동영상 열기" };
			Localizer.ToolTexts["tool_OutWord"] = new string[] { "Export Word", "导出Word", "匯出Word", "Word 내보내기" };
			Localizer.ToolTexts["tool_OutExcel"] = new string[] { "Export Excel", "导出Excel", "匯出Excel", "Excel 내보내기" };
			Localizer.ToolTexts["tool_Play"] = new string[] { "Play", "播放", "播放", "동영상 재생" };
			Localizer.ToolTexts["tool_Pause"] = new string[] { "Pause", "暂停", "暫停", "일시 정지" };
			Localizer.ToolTexts["tool_Stop"] = new string[] { "Stop", "停止", "停止", "정지" };
			Localizer.ToolTexts["tool_CapVideo"] = new string[] { "capture video", "录像", "錄像", "비디오 녹화" };
			Localizer.ToolTexts["tool_FullScreen"] = new string[] { "Full Screen", "全屏", "全屏", "전체 화면" };
			Localizer.ToolTexts["tool_Setting"] = new string[] { "Setting", "设置", "設置", "설정" };
			Localizer.ToolTexts["tool_PicFilter"] = new string[] { "Picture Filter", "图片滤镜", "圖片濾鏡", "사진 필터" };
			Localizer.ToolTexts["tool_Undo"] = new string[] { "Undo", "撤销", "撤銷", "취소" };
			Localizer.ToolTexts["tool_Redo"] = new string[] { "Redo", "重做", "重做", "다시" };
			Localizer.ToolTexts["tool_Big"] = new string[] { "Zoom In", "放大", "放大", "확대" };
			Localizer.ToolTexts["tool_Small"] = new string[] { "Zoom Out", "缩小", "縮小", "축소" };
			Localizer.ToolTexts["tool_Ruler"] = new string[] { "Ruler", "标尺", "標尺", "자 보정" };
			Localizer.ToolTexts["tool_Calibrate"] = new string[] { "Calibration", "标定", "標定", "캘리브레이션" };
			Localizer.ToolTexts["tool_Magnifier"] = new string[] { "Magnifying Glass", "放大镜", "放大鏡", "확대경" };
			Localizer.ToolTexts["tool_Magnifier"] = new string[] { "Magnifier", "放大镜", "放大鏡", "확대경" };
			Localizer.ToolTexts["tool_Line"] = new string[] { "Straight Line", "直线", "直線", "직선" };
			Localizer.ToolTexts["tool_BreakLine"] = new string[] { "Polyline", "折线", "折線", "접힌 라인" };
			Localizer.ToolTexts["tool_Rectangle"] = new string[] { "Rectangle", "矩形", "矩形", "사각형" };
			Localizer.ToolTexts["tool_Polygon"] = new string[] { "Polygon", "多边形", "多邊形", "다각형" };
			Localizer.ToolTexts["tool_Cricle"] = new string[] { "Cyclometry", "圆", "圓", "원" };
			Localizer.ToolTexts["tool_Ellipse"] = new string[] { "Ellipse", "椭圆", "橢圓", "타원" };
			Localizer.ToolTexts["tool_Arc"] = new string[] { "Arcuate Detection", "圆弧", "圓弧", "원호 모양" };
			Localizer.ToolTexts["tool_Distance"] = new string[] { "Distance Measurement", "点距", "點距", "점간 직선 거리" };
			Localizer.ToolTexts["tool_PointLine"] = new string[] { "Dot-Line Distance", "点线距离", "點線距離", "점과 선간 직선 거리" };
			Localizer.ToolTexts["tool_Parallel"] = new string[] { "Parallel", "平行线距离", "平行線距離", "평행선간 직선 거리" };
			Localizer.ToolTexts["tool_Angle"] = new string[] { "Angle Measurement", "角度", "角度", "각도" };
			Localizer.ToolTexts["tool_PointAngle"] = new string[] { "Four-Point Angle Measurement", "四点测角", "四點測角", "4점 각도측정" };
			Localizer.ToolTexts["tool_Text"] = new string[] { "Text", "文字", "文字", "문자" };
			Localizer.ToolTexts["tool_CricleLabel"] = new string[] { "Cricle Label", "圆形标注", "圓形標注", "원형 마킹" };
			Localizer.ToolTexts["tool_SquareLabel"] = new string[] { "Square Label", "方形标注", "方形標注", "사각형 마킹" };
			Localizer.ToolTexts["tool_RhombusLabel"] = new string[] { "Diamond Label", "菱形标注", "菱形標注", "마름모 마킹" };
			Localizer.ToolTexts["tool_Color"] = new string[] { "Color Setting", "颜色设定", "顏色設定", "색상 설정" };
			Localizer.RegisterTermTranslations();
		}

		private static void RegisterTermTranslations()
		{
			Localizer.AddTerm("直线", "Straight Line");
			Localizer.AddTerm("模式", "Mode");
			Localizer.AddTerm("单位", "Unit");
			Localizer.AddTerm("毫米(mm)", "mm");
			Localizer.AddTerm("像素(pix)", "pixel");
			Localizer.AddTerm("距离", "Line Length");
			Localizer.AddTerm("长度", "Length");
			Localizer.AddTerm("椭圆", "Ellipse");
			Localizer.AddTerm("长直径", "Longer Diameter");
			Localizer.AddTerm("短直径", "Shorter Diameter");
			Localizer.AddTerm("周长", "Perimeter");
			Localizer.AddTerm("面积", "Area");
			Localizer.AddTerm("矩形", "Rectangle");
			Localizer.AddTerm("宽度", "Width");
			Localizer.AddTerm("高度", "Height");
			Localizer.AddTerm("圆", "Cyclometry");
			Localizer.AddTerm("半径", "Radius");
			Localizer.AddTerm("直径", "Diameter");
			Localizer.AddTerm("折线", "Polyline");
			Localizer.AddTerm("多边形", "Polygon");
			Localizer.AddTerm("角度", "Angle");
			Localizer.AddTerm("度(°)", "Degree");
			Localizer.AddTerm("圆弧", "Arc");
			Localizer.AddTerm("弧度", "Arcuate");
			Localizer.AddTerm("弧长", "Arc Length");
			Localizer.AddTerm("点距", "Distance");
			Localizer.AddTerm("圆形标注", "Cricle Label");
			Localizer.AddTerm("方形标注", "Square Label");
			Localizer.AddTerm("菱形标注", "Diamond Label");
			Localizer.AddTerm("标注", "Label");
			Localizer.AddTerm("文字", "Text");
			Localizer.AddTerm("内容", "Content");
			Localizer.AddTerm("点线距离", "Dot-Line Distance");
			Localizer.AddTerm("平行线距离", "parallel");
		}

		/// <summary>
		/// Indexer assignment lets a later call with the same simplified term replace the earlier
		/// English value, where SortedList.Add would throw.
		/// </summary>
		private static void AddTerm(string simplified, string english)
		{
			Localizer.SimplifiedToEnglish[simplified] = english;
		}

		/// <summary>
		/// Example: with Language en, Translate("面积") returns "Area", and a term not in the table
		/// comes back unchanged; with tc the text goes through ToTraditional with no table lookup.
		/// </summary>
		public static string Translate(string text)
		{
			if (!(Localizer.Language == "sc"))
			{
				if (Localizer.Language == "tc")
				{
					return Localizer.ToTraditional(text);
				}
				if (Localizer.Language == "en" && Localizer.SimplifiedToEnglish.ContainsKey(text))
				{
					return (string)Localizer.SimplifiedToEnglish[text];
				}
				// Korean has no entries of its own in this table, so EUC_KR gets the English term
				// when one exists.
				if (Localizer.Language == "EUC_KR" && Localizer.SimplifiedToEnglish.ContainsKey(text))
				{
					return (string)Localizer.SimplifiedToEnglish[text];
				}
			}
			return text;
		}

		public static string BlankText(string text)
		{
			return "";
		}

		public static string BlankLabel(string text)
		{
			return "";
		}

		/// <summary>
		/// Chooses by array length: three or more entries are indexed by language, two mean English
		/// and Chinese, one is returned as is, and an empty array or an unrecognized language gives
		/// an empty string. A null array throws on the Length read.
		/// </summary>
		public static string SelectLocalized(string[] texts)
		{
			if (texts.Length > 2)
			{
				if (Localizer.Language == "sc")
				{
					return texts[1];
				}
				if (Localizer.Language == "tc")
				{
					return texts[2];
				}
				if (Localizer.Language == "en")
				{
					return texts[0];
				}
				// Reads index 3, so with EUC_KR callers need four entries; an array of exactly
				// three throws IndexOutOfRangeException.
				if (Localizer.Language == "EUC_KR")
				{
					return texts[3];
				}
			}
			else if (texts.Length <= 1)
			{
				if (texts.Length == 1)
				{
					return texts[0];
				}
			}
			else
			{
				if (Localizer.Language == "sc")
				{
					return texts[1];
				}
				// Only one Chinese form is supplied here, so traditional text is derived from it
				// by conversion, and Korean below falls back to that same Chinese text.
				if (Localizer.Language == "tc")
				{
					return Localizer.ToTraditional(texts[1]);
				}
				if (Localizer.Language == "en")
				{
					return texts[0];
				}
				if (Localizer.Language == "EUC_KR")
				{
					return texts[1];
				}
			}
			return "";
		}

		public static string SelectLocalized(string english, string chinese)
		{
			string[] texts = new string[]
			{
				english,
				chinese
			};
			return Localizer.SelectLocalized(texts);
		}

		public static string SelectLocalized(string english, string simplified, string traditional, string korean)
		{
			string[] texts = new string[]
			{
				english,
				simplified,
				traditional,
				korean
			};
			return Localizer.SelectLocalized(texts);
		}

		public static string ToTraditional(string text)
		{
			// Delegates the script conversion to the Visual Basic runtime's StrConv; tc captions
			// from two-entry arrays and every tc result of Translate pass through here.
			return Strings.StrConv(text, VbStrConv.TraditionalChinese, 0);
		}
	}
}
