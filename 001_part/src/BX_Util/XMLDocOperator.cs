/*
 * Each call loads config.xml into one shared XmlDocument and walks the children of Root. setValue
 * copies a DataSource into the element named by its channel id. getValue parses elements into a
 * DataSource and pushes them to the main window's four channels. The marker element decides which
 * elements getValue applies: setValue turns a "true" marker into "false", and ResumeConfig turns
 * it back. DealChanle and SetValueConfig mirror each other over the same child names, and each
 * public method saves the document and reports the outcome in a message box.
 */
using System;
using System.Windows;
using System.Xml;
using 数字电源控制系统;


namespace BX_Util
{
    /// <summary>
    /// Reads and writes config.xml in the application base directory. Each child element of Root
    /// has a name attribute; comments beside them are passed over. That name is a channel id such
    /// as "ch1", or the marker "true" or "false", which chooses between default and per-channel
    /// values.
    /// </summary>
    public class XMLDocOperator
    {

        /// <summary>
        /// One document is shared by all methods and reloaded from disk at the start of each; the
        /// null resolver keeps external resources referenced by the file from being fetched.
        /// </summary>
        public static XmlDocument xmlDoc = new XmlDocument { XmlResolver = null };
        public static XmlNode xmlnode;
        public static XmlElement xmlelem;

        /// <summary>
        /// Joined directly to "config.xml", so it relies on BaseDirectory ending in a path
        /// separator.
        /// </summary>
        private static string pathDir = AppDomain.CurrentDomain.BaseDirectory;

        /// <summary>
        /// Read once, when this class is first used, so the main window must already be set by
        /// then; getValue pushes parsed values into it.
        /// </summary>
        public static MainWindow mainwin = (MainWindow)Application.Current.MainWindow;
        /// <summary>
        /// 保存配置文件按钮事件处理函数
        /// </summary>
        /// <param name="ds">参数</param>
        public static void setValue(ref DataSource ds)
        {
            // Any failure ends in the "写入异常" box and nothing is saved, including a missing file or
            // a missing Root element (SelectSingleNode returns null).
            try
            {
                xmlDoc.Load(pathDir + "config.xml");
                XmlNodeList nodeLists = xmlDoc.SelectSingleNode("Root").SelectNodes("*");
                XmlElement xe;
                foreach (XmlNode xn in nodeLists)
                {
                    xe = (XmlElement)xn;
                    // Flipping the marker puts the file in per-channel mode, so the next getValue
                    // applies ch1 to ch4 separately instead of the defaults.
                    if (xe.GetAttribute("name") == "true")
                    {
                        xe.SetAttribute("name", "false");
                    }
                    // Only the element whose name equals CHNum is rewritten; the other channels
                    // keep their stored values.
                    if (ds.CHNum.Equals(xe.GetAttribute("name")))
                    {
                        SetValueConfig(ref ds, ref xe);

                    }
                }
                xmlDoc.Save(pathDir+ "config.xml");
                MessageBoxUtil.MessageShow("保存成功");
            }
            catch (Exception)
            {
                MessageBoxUtil.MessageShow("写入异常");
            }
        }


        /// <summary>
        /// 读取配置文件
        /// </summary>
        /// <param name="ds">参数</param>
        public static void getValue(out DataSource ds)
        {
            // The same ds is used for every DealChanle call, so a field missing from an element
            // keeps the value an earlier element set, and the caller receives whatever the last
            // parsed element left.
            ds = new DataSource();
            // Turns true at the "false" marker and stays true; elements before it are defaults,
            // elements after it are per-channel.
            bool IsReadyed = false;
            try
            {
                xmlDoc.Load(pathDir + "config.xml");
                XmlNodeList nodeLists = xmlDoc.SelectSingleNode("Root").SelectNodes("*");
                XmlElement xe;
                foreach (XmlNode xn in nodeLists)
                {
                    xe = (XmlElement)xn;
                    // With a "true" marker this never fires. Every element, ch1 to ch4 included,
                    // then takes the defaults branch and is pushed to all four channels in
                    // document order, and the last one wins.
                    if (xe.GetAttribute("name") == "false")
                    {
                        IsReadyed = true;
                       
                    }
                    else if (!IsReadyed)
                    {
                        //设置全部为默认参数
                        DealChanle(ref  ds, ref xe);
                        // Defaults go to every channel, and each update receives the same ds.
                        mainwin.UpdateFromConfigCH1(ds);
                        mainwin.UpdateFromConfigCH2(ds);
                        mainwin.UpdateFromConfigCH3(ds);
                        mainwin.UpdateFromConfigCH4(ds);

                    }
                    // This also runs in the iteration that found the marker, but the marker's name
                    // matches no channel, so nothing happens for it.
                    if (IsReadyed)
                    {
                        //设置通道1
                        if (xe.GetAttribute("name") == "ch1")
                        {
                            DealChanle(ref  ds, ref xe);

                            mainwin.UpdateFromConfigCH1(ds);
                        }
                        else//设置通道2
                            if (xe.GetAttribute("name") == "ch2")
                        {
                            DealChanle(ref  ds, ref xe);

                            mainwin.UpdateFromConfigCH2(ds);

                        }
                        else//设置通道3
                            if (xe.GetAttribute("name") == "ch3")
                        {
                            DealChanle(ref  ds, ref xe);
                            mainwin.UpdateFromConfigCH3(ds);

                        }
                        else//设置通道4
                            if (xe.GetAttribute("name") == "ch4")
                        {
                            DealChanle(ref  ds, ref xe);

                            mainwin.UpdateFromConfigCH4(ds);


                        }

                    }

                }
                // This method changes no node, so the save writes back what was loaded.
                xmlDoc.Save(pathDir + "config.xml");
                MessageBoxUtil.MessageShow("读取成功");
            }
            catch (Exception)
            {
                // Any exception, not only a missing file, shows this message; channels already
                // pushed before the failure stay updated.
                MessageBoxUtil.MessageShow("异常：配置文件未找到");
            }
        }

        /// <summary>
        /// Turns the "false" marker back into "true", so the next getValue applies the default
        /// elements to all channels again; per-channel elements are left as they are.
        /// </summary>
        public static void ResumeConfig()
        {
            try
            {
                xmlDoc.Load(pathDir + "config.xml");
                XmlNodeList nodeLists = xmlDoc.SelectSingleNode("Root").SelectNodes("*");
                XmlElement xe;
                foreach (XmlNode xn in nodeLists)
                {
                    xe = (XmlElement)xn;

                    if (xe.GetAttribute("name") == "false")
                    {

                        xe.SetAttribute("name", "true");

                    }

                }
                xmlDoc.Save(pathDir + "config.xml");
                MessageBoxUtil.MessageShow("恢复出厂成功");
            }
            catch (Exception)
            {
                MessageBoxUtil.MessageShow("异常：配置文件未找到");
            }
        }

        /// <summary>
        /// 处理通道参数
        /// </summary>
        /// <param name="ds"></param>
        /// <param name="xe"></param>
        static void DealChanle(ref DataSource ds, ref XmlElement xe)
        {

            // A child element that is absent leaves its ds field unchanged, and unknown child
            // names are ignored.
            XmlNodeList childs = xe.ChildNodes;
            foreach (XmlNode xn in childs)
            {
                if (xn.Name == "Soft")
                {
                    if (xn.InnerText == "1")
                    {
                        ds.controlModle = true;
                    }
                    else
                    {
                        ds.controlModle = false;
                    }
                }
                if (xn.Name == "WorkMode")
                {
                    // Any text other than "1" or "2", empty text included, maps to mode 3.
                    if (xn.InnerText == "1")
                    {
                        ds.wordMode = 1;
                    }
                    else if (xn.InnerText == "2")
                    {
                        ds.wordMode = 2;
                    }
                    else
                    {
                        ds.wordMode = 3;
                    }
                }
                if (xn.Name == "Light")
                {
                    // Light, Time and Delay text is copied verbatim; ToOrderString later puts
                    // these strings straight into the hex frame.
                    ds.Bright = xn.InnerText;
                }
                if (xn.Name == "Time")
                {
                    ds.LightTime = xn.InnerText;
                }
                if (xn.Name == "Delay")
                {
                    ds.TriggleDelayTime = xn.InnerText;
                }
                if (xn.Name == "Over")
                {
                    // Over writes the static eleCurrentMode, shared by every DataSource, so the
                    // last element read sets it for all channels.
                    if (xn.InnerText == "1")
                    {
                        DataSource.eleCurrentMode = true;
                    }
                    else
                    {
                        DataSource.eleCurrentMode = false;
                    }
                }
                if (xn.Name == "Used")
                {
                    if (xn.InnerText == "1")
                    {
                        ds.chanleIsEnable = true;
                    }
                    else
                    {
                        ds.chanleIsEnable = false;
                    }
                }

            }


        }

        /// <summary>
        /// Only children that already exist are written; none are created.
        /// </summary>
        private static void SetValueConfig(ref DataSource ds, ref XmlElement xe)
        {
            XmlNodeList childs = xe.ChildNodes;
            foreach (XmlNode xn in childs)
            {
                if (xn.Name == "Soft")
                {
                    if (ds.controlModle)
                    {
                        xn.InnerText = "1";
                    }
                    else { xn.InnerText = "0"; }
                }
                if (xn.Name == "WorkMode")
                {
                    // Written as decimal text. For example, wordMode 0 is stored as "0", which
                    // DealChanle later reads back as mode 3.
                    xn.InnerText = "" + ds.wordMode;
                }
                if (xn.Name == "Light")
                {
                    xn.InnerText = ds.Bright;
                }
                if (xn.Name == "Time")
                {
                    xn.InnerText = ds.LightTime;
                }
                if (xn.Name == "Delay")
                {
                    xn.InnerText = ds.TriggleDelayTime;
                }
                if (xn.Name == "Over")
                {
                    // Reads the static flag, so every channel element written stores the same Over
                    // value.
                    if (DataSource.eleCurrentMode)
                    {
                        xn.InnerText = "1";
                    }
                    else { xn.InnerText = "0"; }
                }
                if (xn.Name == "Used")
                {
                    if (ds.chanleIsEnable)
                    {
                        xn.InnerText = "1";
                    }
                    else { xn.InnerText = "0"; }
                }

            }

        }





    }
}
