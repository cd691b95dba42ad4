using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using UnityEngine;


public class SGXmlParser
{
    private XmlDocument m_document;

    public SGXmlParser()
    {
        m_document = new XmlDocument();
        m_document.XmlResolver = null;
        string resName = "text/" + Localization.currentLanguage.ToString().ToLower() + "/guide";
        TextAsset ta = Resources.Load(resName) as TextAsset;
        m_document.Load(new MemoryStream(ta.bytes));
    }

    public void Parse(Dictionary<string, int> chapters, List<SGPageInfo> pages)
    {
        XmlNodeList chaptersList = m_document.SelectNodes("guide/chapter");
        Parse(chaptersList, chapters, pages);
    }

    public static void Parse(XmlNodeList chaptersList, Dictionary<string, int> chapters, List<SGPageInfo> pages)
    {
        int pagesIndexCounter = 0;
        //разбираем все главы
        foreach (XmlNode chapterNode in chaptersList)
        {
            //получаем инфу о главе
            string chapterName = chapterNode.SelectSingleNode("name").InnerText;

            //добавляем главу к индексатору
            chapters.Add(chapterName, pagesIndexCounter);

            //получаем список страниц в текущей главе
            XmlNodeList pagesLs = chapterNode.SelectNodes("page");

            pagesIndexCounter += pagesLs.Count;
            //разбираем страницы в текущей главе
            foreach (XmlNode pageNode in pagesLs)
            {
                //создаём новый объект для информации со страницы
                SGPageInfo pageInfo = new SGPageInfo();
                //получаем список спрайтов на странице
                XmlNodeList imagesLs = pageNode.SelectNodes("img");
                //разбираем все спрайты на странице
                foreach (XmlNode imgNode in imagesLs)
                {
                    //получаем имя картинки спрайта
                    string imageSource = imgNode.Attributes.GetNamedItem("src").Value;
                    // отрезаем расширение так как текстуры в ассетах
                    pageInfo.imageNames.Add(imageSource.Substring(0, imageSource.LastIndexOf('.')));
                }
                //получаем текст, что бы не было краша, если текста нет
                XmlNode text = pageNode.SelectSingleNode("imagetext");
                //если текст есть, то его разбираем
                if (text != null)
                {
                    //составляем список текстовых строк
                    XmlNodeList textsLs = text.SelectNodes("text");
                    //разбираем строки и добавляем к общему тексту
                    foreach (XmlNode textNode in textsLs)
                    {
                        pageInfo.text += "•\t" + textNode.InnerText + "\n";
                    }
                }
                //добавляем информацию о странице в соответствующий лист
                pages.Add(pageInfo);
            }
        }
    }
}

//информация о странице: сколько на ней картинок и что записано в тексте
public class SGPageInfo
{
    public string text;
    public List<string> imageNames;

    public SGPageInfo()
    {
        text = string.Empty;
        imageNames = new List<string>();
    }

    public SGPageInfo(string t, List<string> img)
    {
        text = t;
        imageNames = img;
    }
}
