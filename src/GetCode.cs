/*
 * Shows the logged-in member's name together with a QR code on a RawImage, the code encoding a
 * fixed web address. OnEnable redirects to the login panel when the Member has no info; otherwise
 * it draws the code and sets the title. GenerateQRImage builds the 320×320 texture pixel by pixel
 * from a ZXing bit matrix. GenerateQRCode and ShowQRCode form a second path through BarcodeWriter
 * that produces raw Color32 pixels for a texture.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;


/// <summary>
/// 二维码生成
/// </summary>
public class GetCode : MonoBehaviour
{
    public Member member;
    public Button btnClose;

    public Image imgHead;
    public Text lblTitle;
    public RawImage riCode;
    /// <summary>
    /// Created anew on each GenerateQRCode call and kept only in this field.
    /// </summary>
    private BarcodeWriter barcodeWriter;

    void Start()
    {
        btnClose.onClick.AddListener(() => { btnClose_Click(); });
    }

    private void OnEnable()
    {
        Common.subMenuName = "CodePanel";
        if (member.JDMemberInfo == null)
        {
            member.userLogin.gameObject.SetActive(true);
            gameObject.SetActive(false);
            return;
        }            
        // A new texture is generated every time the panel is enabled.
        DrawQRCode("http://www.vendor.example");
        lblTitle.text = member.NickName;
    }

    private void OnDisable()
    {
        Common.subMenuName = string.Empty;
        btnClose_Click();
    }

    void btnClose_Click()
    {
        gameObject.SetActive(false);
    }

    private void DrawQRCode(string formatStr)
    {
        riCode.texture = GenerateQRImage(formatStr, 320, 320);
    }

	private Color32[] GenerateQRCode(string formatStr,int width,int height)
	{  
		// ShowQRCode passes the same width and height to both the texture and these options.
		EncodingOptions option = new QrCodeEncodingOptions
		{
			CharacterSet = "UTF-8",
			Width = width,
			Height = height,
			Margin = 1
		};

        barcodeWriter =new BarcodeWriter();
		barcodeWriter.Format = BarcodeFormat.QR_CODE;
        barcodeWriter.Options = option;

        return barcodeWriter.Write(formatStr);
	}
        
    private Texture2D ShowQRCode(string str,int width,int height)
    	{
		Texture2D t2d = new Texture2D(width,height);

		Color32[] data = GenerateQRCode(str,width,height);

		t2d.SetPixels32(data);
		t2d.Apply();

        return t2d;
    }

    private Texture2D GenerateQRImage(string content, int width, int height)
    {
        MultiFormatWriter writer = new MultiFormatWriter();
        System.Collections.Generic.Dictionary<EncodeHintType, object> hints = new System.Collections.Generic.Dictionary<EncodeHintType, object>();
        hints.Add(EncodeHintType.CHARACTER_SET, "UTF-8");
        // Margin 1 keeps a narrow quiet zone; level M sets the error correction.
        hints.Add(EncodeHintType.MARGIN, 1);
        hints.Add(EncodeHintType.ERROR_CORRECTION, ZXing.QrCode.Internal.ErrorCorrectionLevel.M);
        BitMatrix bitMatrix = writer.encode(content, BarcodeFormat.QR_CODE, width, height, hints);
        // The texture takes the matrix's own size, which the encoder derives from the requested
        // width and height.
        int w = bitMatrix.Width;
        int h = bitMatrix.Height;
        Texture2D texture2d = new Texture2D(w, h);
        for (int y = 0; y < h; y++)
        {
            for (int x = 0; x < w; x++)
            {
                // Set bits become black and clear bits white.
                if (bitMatrix[y, x])
                {
                    texture2d.SetPixel(x, y, UnityEngine.Color.black);
                }
                else
                {
                    texture2d.SetPixel(x, y, UnityEngine.Color.white);
                }
            }
        }
        // Without Apply the SetPixel changes would not reach the GPU and the code would not
        // appear.
        texture2d.Apply();

        return texture2d;
    }

}
