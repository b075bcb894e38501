using System;
using System.Text;


//- serialization과 흐름 방식이 다르다.***
//Serialization - 객체의 상태저장. (이후 복구됨.)
//- serialization된 클래스는 그 이후에 데이터
//의 변화는 없을 것을 가정한다.***

//Streaming - 데이터의 대량전송.
//- 일반적으로 클래스의 구성원으로 [Serializable]**
//을 선언할 필요가 없이 전송된다.***
//- 비트열~-> 휘발성. 별도의 파일 저장 장치 필요.

/// <summary>
/// <para>Namespace BinaryStream</para>
/// <para>Class Util::Utility Class</para>
/// <para>범용적인 클래스 (Namespace : BinStream과 연관 없음.)</para>
/// </summary>
/// 
public class Utility
{
    //### convert
    // c- string to byte
    // s- byte to string.

    public static byte[] StringToByte(string str, int checkLengh = -1, int fixedLength = -1)       // byte array를 만들어서 리턴 ({f} <- 문자열 처리 시)
    {
        // Bytes are UTF-8, so a character outside ASCII takes several bytes and counts that many
        // against the limits.
        byte[] toByteArray = Encoding.UTF8.GetBytes(str);        // string to byte

        // Null when the encoded text is longer than checkLengh; a limit of 0 or less switches the
        // check off.
        if (checkLengh > 0 && toByteArray.Length > checkLengh)
        {
            return null;
        }

        // payload를 넘지 않아야함.* (class형 객체라 길이가 정해지지 않음.)

        if (fixedLength > 0)
            Array.Resize(ref toByteArray, fixedLength);

        return toByteArray;
    }


    //### convert
    // c- string to byte
    // s- byte to string.
    public static string ByteToString(byte[] str, int checkLengh = -1)     // [int]*을 일반 문자열로 변환 시키기 위한 함수.*
    {
        // CC 2 KOR (바이트로 상대방의 데이터 전송)
        // DDDD DDDD DDDD DDDD DDDD
        // FromByteArray <-이쪽이 더 안전하기는 함.

        // ### 문자를 버퍼에서 처리하는 방식 그대로의 인코딩을 사용하는 첫 번째 방식.
        char[] cArray = Encoding.UTF8.GetChars(str);
        // Counts characters up to the first NUL, so the zero padding of fixed-size fields is
        // dropped.
        int i = 0;

        for (i = 0; i < cArray.Length; i++)
        {
            if (cArray[i] == '\0')
                break;
        }

        // With no NUL, i equals cArray.Length and the whole decoded text is kept.
        return new string(cArray, 0, i);
    }
}
