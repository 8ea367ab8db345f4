/// <summary>
/// Holds three integers and two strings behind plain get and set method pairs. Each setter
/// overwrites its field without checks, and until set the numbers read 0 and the texts read null.
/// </summary>
public sealed class CaptureSettings
{
    private int m_FirstNumber;
    private int m_SecondNumber;
    private int m_ThirdNumber;
    private string m_FirstText;
    private string m_SecondText;

    public int GetFirstNumber()
    {
        return this.m_FirstNumber;
    }

    public void SetFirstNumber(int value)
    {
        this.m_FirstNumber = value;
    }

    public int GetSecondNumber()
    {
        return this.m_SecondNumber;
    }

    public void SetSecondNumber(int value)
    {
        this.m_SecondNumber = value;
    }

    public int GetThirdNumber()
    {
        return this.m_ThirdNumber;
    }

    public void SetThirdNumber(int value)
    {
        this.m_ThirdNumber = value;
    }

    public string GetFirstText()
    {
        return this.m_FirstText;
    }

    public void SetFirstText(string value)
    {
        this.m_FirstText = value;
    }

    public string GetSecondText()
    {
        return this.m_SecondText;
    }

    public void SetSecondText(string value)
    {
        this.m_SecondText = value;
    }
}
