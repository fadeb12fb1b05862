/*
 * Builds the byte frames sent to a device and checks some of the replies. Text commands
 * (GetCommand_Do, GetCommand_GetVal, GetCommand_SetVal) wrap a quoted name in a fixed prefix and a
 * CR LF terminator. Key commands (GetCommand_GetKey, GetCommand_SetKey) end their text header with
 * CR LF and then add binary fields: a level byte, a two-byte key and a length byte. The string and
 * UInt16 constants hold the names and keys callers pass to these builders. The static constructor
 * fills the shared prefix, verb and terminator arrays, and the runtime runs it before any builder
 * first reads them. CheckSetKeyStatus turns a reply into a SetKeyStatus value.
 */
using System;
using System.Text;

namespace Administration.helper
{
    /// <summary>
    /// Holds only static members, so each builder returns a new array built from the shared static
    /// pieces and no instance state is involved.
    /// </summary>
    public class CommonCommand
    {
        /// <summary>
        /// Frame pieces assigned once in the static constructor and never changed afterwards. Every
        /// builder copies Command_Begin_1 and then Command_Begin_2 first, then one verb array (Do,
        /// GetKey, SetKey, GetVal or SetVal) chosen by the builder, and Command_End. Builders read
        /// the lengths of these arrays at call time, so changing what the constructor assigns
        /// changes every frame's size and layout with no other edits.
        /// </summary>
        private static byte[] Command_Begin_1;
        private static byte[] Command_Begin_2;
        /// <summary>
        /// CR LF. It closes text frames. In key frames it sits between the text header and the
        /// binary level, key and length fields.
        /// </summary>
        private static byte[] Command_End;
        private static byte[] Command_Do;
        private static byte[] Command_GetKey;
        private static byte[] Command_SetKey;
        private static byte[] Command_GetVal;
        private static byte[] Command_SetVal;

        /// <summary>
        /// Starts with the same two control characters as Command_Begin_1 (0x1B, 0x1C), followed by
        /// printable text. None of the builders shown reads it.
        /// </summary>
        public const string Begin_CMD = "\x1b\x1c& V1 ";
        /// <summary>
        /// Already wrapped in double quotes, unlike the Do_ names, which get their quotes from the
        /// builder that sends them.
        /// </summary>
        public const string DO_dfu = "\"dfu\"";
        public const string Do_black_block = "black_block";
        public const string Do_blackmark_learn = "blackmark_learn";
        public const string Do_bt_enter_dfu = "bt_enter_dfu";
        public const string Do_bt_enter_ota = "bt_enter_ota";
        public const string Do_bt_para_reset = "bt_para_reset";
        /// <summary>
        /// The four clear_counter and four get_counter names carry a space, so the quoted string
        /// holds a command word and a counter name together, for example "clear_counter cut".
        /// </summary>
        public const string Do_clear_counter_cut = "clear_counter cut";
        public const string Do_clear_counter_feed = "clear_counter feed";
        public const string Do_clear_counter_heat = "clear_counter heat";
        public const string Do_clear_counter_hour = "clear_counter hour";
        public const string Do_clr_param_zone = "clr_param_zone";
        public const string Do_cls_param = "cls_param";
        public const string Do_configguration_page = "configguration_page";
        public const string Do_continue = "continue";
        public const string Do_display_interface = "display_interface";
        public const string Do_enter_ota = "enter_ota";
        public const string Do_error_message = "error_message";
        public const string Do_factory_default = "factory_default";
        public const string Do_fetch_learn = "fetch_learn";
        public const string Do_get_counter_cut = "get_counter cut";
        public const string Do_get_counter_feed = "get_counter feed";
        public const string Do_get_counter_heat = "get_counter heat";
        public const string Do_get_counter_hour = "get_counter hour";
        public const string Do_key_check = "key_check";
        public const string Do_label_learn = "label_learn";
        public const string Do_lan_initialize = "lan_initialize";
        public const string Do_libs_version_info = "libs_version_info";
        public const string Do_locat_learn = "locat_learn";
        public const string Do_platen_sns_learn = "platen_sns_learn";
        public const string Do_reset_printer = "reset_printer";
        public const string Do_restart_wifi = "restart_wifi";
        public const string Do_rfid_calibrate = "rfid_calibrate";
        public const string Do_rfid_print = "rfid_print";
        public const string Do_save_param_zone = "save_param_zone";
        /// <summary>
        /// Contains a {0} placeholder, so it is a template that needs string.Format before it names
        /// a command.
        /// </summary>
        public const string Do_stamp = "stamp{0}";
        public const string Do_stripper_ad_learn = "stripper_ad_learn";
        public const string Do_tph_r_detect = "tph_r_detect";
        public const string Do_unlock_para = "unlock_para";

        /// <summary>
        /// Parameter names for GetCommand_GetVal and GetCommand_SetVal, which send each one inside
        /// double quotes. The blank line splits them into two alphabetical groups, and the code
        /// does not state what separates the groups.
        /// </summary>
        public const string Param_bat_ratio = "bat_ratio";
        public const string Param_boot_version = "boot_version";
        public const string Param_bt_get_version = "bt_get_version";
        public const string Param_bt_svcmask = "bt_svcmask";
        public const string Param_buffree_size = "buffree_size";
        public const string Param_buzzer_volume = "buzzer_volume";
        public const string Param_cgversion = "cgversion";
        public const string Param_company = "company";
        public const string Param_cutter_line = "cutter_line";
        public const string Param_fetch_study_state = "fetch_study_state";
        public const string Param_fetch_voltage = "fetch_voltage";
        public const string Param_firmware_crc = "firmware_crc";
        public const string Param_font_crc = "font_crc";
        public const string Param_label_locat_param = "label_locat_param";
        public const string Param_label_study_state = "label_study_state";
        public const string Param_locat_learn_param = "locat_learn_param";
        public const string Param_locate_voltage = "locate_voltage";
        public const string Param_max_speed = "max_speed";
        public const string Param_min_speed = "min_speed";
        public const string Param_near_end_voltage = "near_end_voltage";
        public const string Param_pack_length = "pack_length";
        public const string Param_paper_ad = "paper_ad";
        public const string Param_paper_ad_threshold = "paper_ad_threshold";
        public const string Param_paper_voltage = "paper_voltage";
        public const string Param_param_crc = "param_crc";
        public const string Param_platen_sns_vol = "platen_sns_vol";
        public const string Param_power_voltage = "power_voltage";
        public const string Param_ppl = "ppl";
        public const string Param_print_width = "print_width";
        public const string Param_printer_name = "printer_name";
        public const string Param_printer_version = "printer_version";
        public const string Param_receipt_locat_param = "receipt_locat_param";
        public const string Param_rfid_rssi = "rfid_rssi";
        public const string Param_rfid_version = "rfid_version";
        public const string Param_ribbon_voltage = "ribbon_voltage";
        public const string Param_temp = "temp";
        public const string Param_temp_reg_vol = "temp_reg_vol";
        public const string Param_temperature = "temperature";
        public const string Param_update_method = "update_method";

        /// <summary>
        /// Second alphabetical group of parameter names, also sent quoted through GetCommand_GetVal
        /// or GetCommand_SetVal.
        /// </summary>
        public const string Param_ack_printing_info = "ack_printing_info";
        public const string Param_alarmtemp = "alarmtemp";
        public const string Param_arabic_mode = "arabic_mode";
        public const string Param_auto_wifi = "auto_wifi";
        public const string Param_bm_param_WIE = "bm_param_WIE";
        public const string Param_bt_multiconn = "bt_multiconn";
        public const string Param_bt_port = "bt_port";
        public const string Param_bt_randomaddr = "bt_randomaddr";
        public const string Param_bt435_port = "bt435_port";
        public const string Param_buzzer_control = "buzzer_control";
        public const string Param_buzzer_type = "buzzer_type";
        public const string Param_code_page = "code_page";
        public const string Param_custom_close = "custom_close";
        public const string Param_custom_function = "custom_function";
        public const string Param_cut_version = "cut_version";
        public const string Param_cutter_feed = "cutter_feed";
        public const string Param_display_language = "display_language";
        public const string Param_epson_opos = "epson_opos";
        public const string Param_ex_buzzer_error = "ex_buzzer_error";
        /// <summary>
        /// Unlike its neighbours, this name contains a space rather than an underscore.
        /// </summary>
        public const string Param_fetch_sns = "fetch sns";
        public const string Param_font_set = "font_set";
        public const string Param_full_cut_step = "full_cut_step";
        public const string Param_glint_delay_times = "glint_delay_times";
        public const string Param_hw_str = "hw_str";
        public const string Param_khmer_mode = "khmer_mode";
        public const string Param_lao_mode = "lao_mode";
        public const string Param_led_control = "led_control";
        public const string Param_line_dot = "line_dot";
        public const string Param_manu_id = "manu_id";
        public const string Param_manufacture_date = "manufacture_date";
        public const string Param_menu_logo = "menu_logo";
        public const string Param_near_end_state = "near_end_state";
        public const string Param_offset = "offset";
        public const string Param_operating_display = "operating_display";
        public const string Param_paper_len = "paper_len";
        public const string Param_paper_sns_valid_level = "paper_sns_valid_level";
        public const string Param_paper_type = "paper_type";
        public const string Param_pic_start_pos = "pic_start_pos";
        public const string Param_print_flash_3s = "print_flash_3s";
        public const string Param_qr_version = "qr_version";
        public const string Param_queue_print = "queue_print";
        public const string Param_rfid_power_level = "rfid_power_level";
        public const string Param_rfid_reprint_id = "rfid_reprint_id";
        public const string Param_rfid_rssi_level = "rfid_rssi_level";
        public const string Param_rfid_task_id = "rfid_task_id";
        public const string Param_rfid_wr = "rfid_wr";
        public const string Param_serial_no = "serial_no";
        public const string Param_shift = "shift";
        public const string Param_sns1_to_bm = "sns1_to_bm";
        public const string Param_stickers_times = "stickers_times";
        public const string Param_unicode_in = "unicode_in";
        public const string Param_utility = "utility";
        public const string Param_viet_mode = "viet_mode";
        public const string Param_voltage_waring = "voltage_waring";
        public const string Param_wifi_port = "wifi_port";

        /// <summary>
        /// Two constants whose values equal their own names.
        /// </summary>
        public const string ZZZGETMACH = "ZZZGETMACH";
        public const string ZZZSETMACH = "ZZZSETMACH";

        /// <summary>
        /// Numeric keys for GetCommand_GetKey and GetCommand_SetKey, also echoed in replies checked
        /// by CheckSetKeyStatus. Keys come in blocks that start at decimal 0, 100, 200, 300 and 400
        /// (0x0064, 0x00C8, 0x012C, 0x0190). Each block numbers its keys upward without gaps: 1 to
        /// 6, 0x64 to 0x8C, 0xC8 to 0xF4, 0x12C to 0x143 and 0x190 to 0x1C0. A new key must not
        /// reuse a value already taken.
        /// </summary>
        public const UInt16 ParaKey_sn_number = 0x0001;
        public const UInt16 ParaKey_board_id = 0x0002;
        public const UInt16 ParaKey_manu_name = 0x0003;
        public const UInt16 ParaKey_printer_name = 0x0004;
        public const UInt16 ParaKey_board_version = 0x0005;
        public const UInt16 ParaKey_assets_id = 0x0006;
        public const UInt16 ParaKey_dhcpenable = 0x0064;
        public const UInt16 ParaKey_ipaddr = 0x0065;
        public const UInt16 ParaKey_subnetmask = 0x0066;
        public const UInt16 ParaKey_gateway = 0x0067;
        public const UInt16 ParaKey_bt_name = 0x0068;
        public const UInt16 ParaKey_bt_pwd = 0x0069;
        public const UInt16 ParaKey_bt_pwd_require = 0x006A;
        public const UInt16 ParaKey_bt_mac = 0x006B;
        public const UInt16 ParaKey_uart_baudrate = 0x006C;
        public const UInt16 ParaKey_uart_parity = 0x006D;
        public const UInt16 ParaKey_uart_stopbits = 0x006E;
        public const UInt16 ParaKey_uart_databits = 0x006F;
        public const UInt16 ParaKey_uart_flow_mode = 0x0070;
        public const UInt16 ParaKey_eth_mac = 0x0071;
        public const UInt16 ParaKey_usb_interface_select = 0x0072;
        public const UInt16 ParaKey_bt_support_weixin = 0x0073;
        public const UInt16 ParaKey_bt_name_backup = 0x0074;
        public const UInt16 ParaKey_bt_name_changeable = 0x0075;
        public const UInt16 ParaKey_bt_multiconn = 0x0076;
        public const UInt16 ParaKey_bt_svcmask = 0x0077;
        public const UInt16 ParaKey_wifi_mode = 0x0078;
        public const UInt16 ParaKey_wifi_pwd_require = 0x0079;
        public const UInt16 ParaKey_wifi_ap_ssid = 0x007A;
        public const UInt16 ParaKey_wifi_ap_pwd = 0x007B;
        public const UInt16 ParaKey_wifi_sta_ssid = 0x007C;
        public const UInt16 ParaKey_wifi_sta_pwd = 0x007D;
        public const UInt16 ParaKey_wifi_channel = 0x007E;
        public const UInt16 ParaKey_bt_version = 0x007F;
        public const UInt16 ParaKey_wifi_ap_ip = 0x0080;
        public const UInt16 ParaKey_wifi_sta_ip = 0x0081;
        public const UInt16 ParaKey_wifi_dhcp_enable = 0x0082;
        public const UInt16 ParaKey_eth_switch = 0x0083;
        public const UInt16 ParaKey_wifi_switch = 0x0084;
        public const UInt16 ParaKey_wifi_gatew = 0x0085;
        public const UInt16 ParaKey_wifi_netmask = 0x0086;
        public const UInt16 ParaKey_tcpserver_ipaddr = 0x0087;
        public const UInt16 ParaKey_tcpserver_port = 0x0088;
        public const UInt16 ParaKey_com_port_select = 0x0089;
        public const UInt16 ParaKey_bt_switch = 0x008A;
        public const UInt16 ParaKey_bt_class_of_devic = 0x008B;
        public const UInt16 ParaKey_bt_ble_pwd_require = 0x008C;
        public const UInt16 ParaKey_ad_paper_in = 0x00C8;
        public const UInt16 ParaKey_mark_width = 0x00C9;
        public const UInt16 ParaKey_print_speed = 0x00CA;
        public const UInt16 ParaKey_print_density = 0x00CB;
        public const UInt16 ParaKey_print_width = 0x00CC;
        public const UInt16 ParaKey_cut_mode = 0x00CD;
        public const UInt16 ParaKey_paper_mode = 0x00CE;
        public const UInt16 ParaKey_position_to_print = 0x00CF;
        public const UInt16 ParaKey_position_to_cut = 0x00D0;
        public const UInt16 ParaKey_power_on_action = 0x00D1;
        public const UInt16 ParaKey_max_feed_length = 0x00D2;
        public const UInt16 ParaKey_locat_res_index = 0x00D3;
        public const UInt16 ParaKey_locat_pwm_ratio = 0x00D4;
        public const UInt16 ParaKey_cut_enable = 0x00D5;
        public const UInt16 ParaKey_auto_line_feed = 0x00D6;
        public const UInt16 ParaKey_feed_after_cover_in = 0x00D7;
        public const UInt16 ParaKey_print_resolution = 0x00D8;
        public const UInt16 ParaKey_autocutting_closing_cover = 0x00D9;
        public const UInt16 ParaKey_autocutting_power_on = 0x00DA;
        public const UInt16 ParaKey_cut_buzzer_enable = 0x00DB;
        public const UInt16 ParaKey_receipt_pwm_ratio = 0x00DC;
        public const UInt16 ParaKey_paper_length = 0x00DD;
        public const UInt16 ParaKey_front_sns_ad = 0x00DE;
        public const UInt16 ParaKey_heat_table_index = 0x00DF;
        public const UInt16 ParaKey_pre_feed_line = 0x00E0;
        public const UInt16 ParaKey_locat_pwm_ratio_1 = 0x00E1;
        public const UInt16 ParaKey_paper_ad = 0x00E2;
        public const UInt16 ParaKey_mark_length = 0x00E3;
        public const UInt16 ParaKey_paper_black_ad = 0x00E4;
        public const UInt16 ParaKey_paper_receipt_ad = 0x00E5;
        public const UInt16 ParaKey_black_position = 0x00E6;
        public const UInt16 ParaKey_paper_length_receipt = 0x00E7;
        public const UInt16 ParaKey_cut_after_cover_in = 0x00E8;
        public const UInt16 ParaKey_paper_reduce_mode = 0x00E9;
        public const UInt16 ParaKey_feed_after_power_on = 0x00EA;
        public const UInt16 ParaKey_maxspeed = 0x00EB;
        public const UInt16 ParaKey_reprint_enable = 0x00EC;
        public const UInt16 ParaKey_fetch_pwm_ratio = 0x00ED;
        public const UInt16 ParaKey_paper_width = 0x00EE;
        public const UInt16 ParaKey_paper_holder_width = 0x00EF;
        public const UInt16 ParaKey_heat_time_ratio = 0x00F0;
        public const UInt16 ParaKey_act_after_cover_in = 0x00F1;
        public const UInt16 ParaKey_sns_switch = 0x00F2;
        public const UInt16 ParaKey_cutter_dis_offset = 0x00F3;
        public const UInt16 ParaKey_feed_after_print = 0x00F4;
        public const UInt16 ParaKey_chinese_mode = 0x012C;
        public const UInt16 ParaKey_character_code_page = 0x012D;
        public const UInt16 ParaKey_international_character = 0x012E;
        public const UInt16 ParaKey_select_encode = 0x012F;
        public const UInt16 ParaKey_arabic_print_mode = 0x0130;
        public const UInt16 ParaKey_excessive_top_margin = 0x0131;
        public const UInt16 ParaKey_excessive_bottom_margin = 0x0132;
        public const UInt16 ParaKey_ratio_of_line_spacing = 0x0133;
        public const UInt16 ParaKey_ratio_of_line_feeds = 0x0134;
        public const UInt16 ParaKey_ratio_of_barcode_height = 0x0135;
        public const UInt16 ParaKey_viet_print_mode = 0x0136;
        public const UInt16 ParaKey_farsi_mode = 0x0137;
        public const UInt16 ParaKey_prn_protocol = 0x0138;
        public const UInt16 ParaKey_print_mode = 0x0139;
        public const UInt16 ParaKey_page_rotation = 0x013A;
        public const UInt16 ParaKey_prn_y_offset = 0x013B;
        public const UInt16 ParaKey_prn_x_offset = 0x013C;
        public const UInt16 ParaKey_zpl_tilde_char = 0x013D;
        public const UInt16 ParaKey_zpl_caret_char = 0x013E;
        public const UInt16 ParaKey_zpl_limit_char = 0x013F;
        public const UInt16 ParaKey_lao_mode = 0x0140;
        public const UInt16 ParaKey_khmer_mode = 0x0141;
        public const UInt16 ParaKey_character_code_page_big = 0x0142;
        public const UInt16 ParaKey_page_mirror = 0x0143;

        /// <summary>
        /// Last block, running without gaps from 0x0190 (decimal 400) to 0x01C0 (decimal 448).
        /// </summary>
        public const UInt16 ParaKey_suspend_time = 0x0190;
        public const UInt16 ParaKey_power_off_time = 0x0191;
        public const UInt16 ParaKey_menu_language = 0x0192;
        public const UInt16 ParaKey_buzzer_enable = 0x0193;
        public const UInt16 ParaKey_buzzer_volum = 0x0194;
        public const UInt16 ParaKey_customer_id = 0x0195;
        public const UInt16 ParaKey_force_customer_id = 0x0196;
        public const UInt16 ParaKey_agency_id = 0x0197;
        public const UInt16 ParaKey_is_binded = 0x0198;
        public const UInt16 ParaKey_customer_country = 0x0199;
        public const UInt16 ParaKey_take_paper_detect_enable = 0x019A;
        public const UInt16 ParaKey_rabbon_ad = 0x019B;
        public const UInt16 ParaKey_epson_opos_flag = 0x019C;
        public const UInt16 ParaKey_sys_password = 0x019D;
        public const UInt16 ParaKey_backlight = 0x019E;
        public const UInt16 ParaKey_continue_mode_disable = 0x019F;
        public const UInt16 ParaKey_rm_motor_enable = 0x01A0;
        public const UInt16 ParaKey_take_paper_detect_ad = 0x01A1;
        public const UInt16 ParaKey_utf8_decode_enable = 0x01A2;
        public const UInt16 ParaKey_auto_rec_paper_enable = 0x01A3;
        public const UInt16 ParaKey_screen_flash = 0x01A4;
        public const UInt16 ParaKey_time_sync = 0x01A5;
        public const UInt16 ParaKey_operation_mode = 0x01A6;
        public const UInt16 ParaKey_key_sound = 0x01A7;
        public const UInt16 ParaKey_time_mode = 0x01A8;
        public const UInt16 ParaKey_notice_note = 0x01A9;
        public const UInt16 ParaKey_tomato_work = 0x01AA;
        public const UInt16 ParaKey_tomato_break = 0x01AB;
        public const UInt16 ParaKey_alarm_delay = 0x01AC;
        public const UInt16 ParaKey_alarm_delay_enable = 0x01AD;
        public const UInt16 ParaKey_tomato_count = 0x01AE;
        public const UInt16 ParaKey_bells_type = 0x01AF;
        public const UInt16 ParaKey_alarm_bells_type = 0x01B0;
        public const UInt16 ParaKey_setting_lock = 0x01B1;
        public const UInt16 ParaKey_media_sensor = 0x01B2;
        public const UInt16 ParaKey_power_off_alarm = 0x01B3;
        public const UInt16 ParaKey_auto_form_switch = 0x01B4;
        public const UInt16 ParaKey_customer_encode = 0x01B5;
        public const UInt16 ParaKey_top_to_rfid = 0x01B6;
        public const UInt16 ParaKey_reference_voltage = 0x01B7;
        public const UInt16 ParaKey_seclected_filename = 0x01B8;
        public const UInt16 ParaKey_status_upload_byBT_switch = 0x01B9;
        public const UInt16 ParaKey_min_QRversion_ch = 0x01BA;
        public const UInt16 ParaKey_private_key = 0x01BB;
        public const UInt16 ParaKey_paper_near_end_enable = 0x01BC;
        public const UInt16 ParaKey_tph_type_switch = 0x01BD;
        public const UInt16 ParaKey_ribbon_manu_id = 0x01BE;
        public const UInt16 ParaKey_scan_type = 0x01BF;
        public const UInt16 ParaKey_dc_cutter_delay_ms = 0x01C0;

        /// <summary>
        /// Runs once, before the first use of any static member, so every builder sees these arrays
        /// already filled.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        static CommonCommand()
        {
            // Two-byte prefix 0x1B 0x1C that starts every frame built here.
            Command_Begin_1 = new byte[] { 0x1B, 0x1C };
            Command_Begin_2 = System.Text.Encoding.UTF8.GetBytes("");
            // 0x0D 0x0A. Every builder puts this right after the text part of its frame.
            Command_End = new byte[] { 0x0D, 0x0A };
            Command_Do = System.Text.Encoding.UTF8.GetBytes("");
            Command_GetKey = System.Text.Encoding.UTF8.GetBytes("");
            Command_SetKey = System.Text.Encoding.UTF8.GetBytes("");
            Command_GetVal = System.Text.Encoding.UTF8.GetBytes("");
            Command_SetVal = System.Text.Encoding.UTF8.GetBytes("");
        }

        /// <summary>
        /// Converts hex text such as "1B 1C 0D" into bytes. The method stands apart from the
        /// builders, and callers can use it to prepare the extra bytes for GetCommand_Do or the
        /// value for GetCommand_SetKey.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] Hex2Byte(string strHex)
        {
            // Only space characters are removed. Tabs or line breaks stay in the string, reach
            // Byte.Parse and cause a FormatException. A null argument throws a
            // NullReferenceException here.
            strHex = strHex.Replace(" ", "");
            // Integer division drops a trailing odd digit: "1B1C0" gives 2 bytes and the final '0'
            // is ignored.
            byte[] byteHex = new byte[strHex.Length / 2];
            for (int i = 0; i < byteHex.Length; i++)
            {
                // Reads two characters at offset i*2 as one hex byte. For "1B1C0D", i=0 gives
                // 0x1B, i=1 gives 0x1C and i=2 gives 0x0D. Non-hex characters throw a
                // FormatException.
                byteHex[i] = Byte.Parse(strHex.Substring(i * 2, 2), System.Globalization.NumberStyles.HexNumber);
            }
            return byteHex;
        }

        /// <summary>
        /// Builds a text command frame: prefix, Command_Do, the command name in double quotes as
        /// UTF-8, then CR LF. GetCommand_Do("reset_printer") ends with the bytes of
        /// "\"reset_printer\"" followed by 0x0D 0x0A.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_Do(string strDoCommand)
        {
            // The quotes are added here, so callers pass the bare name. A name that already
            // contains quotes ends up with two pairs.
            byte[] byteDoCommand = System.Text.Encoding.UTF8.GetBytes(string.Format("\"{0}\"", strDoCommand));

            // The allocation is exactly the sum of the copied pieces, so every byte of the result
            // is written and none is left over.
            int arraryLength =
                Command_Begin_1.Length + Command_Begin_2.Length + Command_Do.Length + byteDoCommand.Length + Command_End.Length;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];
            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_Do, 0, byteCommand, offset, Command_Do.Length);
            offset += Command_Do.Length;
            Array.Copy(byteDoCommand, 0, byteCommand, offset, byteDoCommand.Length);
            offset += byteDoCommand.Length;
            // The terminator goes last, so nothing follows CR LF in this form of the command.
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;
            return byteCommand;
        }

        /// <summary>
        /// Same frame as the single-argument overload, but byteDoParam is appended after CR LF. The
        /// extra bytes go in raw, with no length field or second terminator, so the receiver must
        /// know from the command how many bytes follow. A null byteDoParam throws when its Length
        /// is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_Do(string strDoCommand, byte[] byteDoParam)
        {
            byte[] byteDoCommand = System.Text.Encoding.UTF8.GetBytes(string.Format("\"{0}\"", strDoCommand));

            // Adds byteDoParam.Length to the text frame size. An empty array gives the same bytes
            // as the single-argument overload.
            int arraryLength =
                Command_Begin_1.Length + Command_Begin_2.Length + Command_Do.Length + byteDoCommand.Length + Command_End.Length + byteDoParam.Length;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];
            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_Do, 0, byteCommand, offset, Command_Do.Length);
            offset += Command_Do.Length;
            Array.Copy(byteDoCommand, 0, byteCommand, offset, byteDoCommand.Length);
            offset += byteDoCommand.Length;
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;
            // Copied last, after the terminator, so the binary data comes after the line the
            // receiver reads as the command text.
            Array.Copy(byteDoParam, 0, byteCommand, offset, byteDoParam.Length);
            offset += byteDoParam.Length;
            return byteCommand;
        }

        /// <summary>
        /// Builds a read request for a numeric key: prefix, Command_GetKey, CR LF, then 4 binary
        /// bytes (level, 2-byte key, requested length). For level 1, key 0x00CA and length 1 on a
        /// little-endian host, the tail is 01 CA 00 01.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_GetKey(byte byteParaLevel, UInt16 intParaKey, byte byteParaLength)
        {
            // BitConverter uses the host's byte order, which is little-endian on common x86 and
            // ARM systems, so key 0x00CA becomes CA 00. CheckSetKeyStatus reads echoed keys with
            // the same converter, so the two stay consistent on one host.
            byte[] byteParaKey = System.BitConverter.GetBytes(intParaKey);

            // 1 + key length + 1 reserves room for the level byte, the two key bytes and the
            // length byte that follow the terminator.
            int arraryLength =
                Command_Begin_1.Length + Command_Begin_2.Length + Command_GetKey.Length + Command_End.Length + 1 + byteParaKey.Length + 1;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];

            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_GetKey, 0, byteCommand, offset, Command_GetKey.Length);
            offset += Command_GetKey.Length;
            // Here the terminator ends only the text header, and the binary fields are written
            // after it.
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;

            // The level byte is written as given, with no range check.
            byteCommand[offset] = byteParaLevel;
            offset++;
            Array.Copy(byteParaKey, 0, byteCommand, offset, byteParaKey.Length);
            offset += byteParaKey.Length;
            // Caller-supplied byte giving how many value bytes are requested, sent unchanged.
            byteCommand[offset] = byteParaLength;
            offset++;

            return byteCommand;
        }

        /// <summary>
        /// Builds a write request: prefix, Command_SetKey, CR LF, level byte, 2-byte key in host
        /// byte order, a one-byte value length, then the value bytes. For level 1, key 0x0193 and
        /// value {0x01} on a little-endian host, the tail is 01 93 01 01 01. A null value array
        /// throws when its Length is read.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_SetKey(byte byteParaLevel, UInt16 intParaKey, byte[] byteParaValue)
        {
            byte[] byteParaKey = System.BitConverter.GetBytes(intParaKey);

            // Sized for the same 4 fixed binary bytes as GetCommand_GetKey, plus the value bytes
            // themselves.
            int arraryLength =
                Command_Begin_1.Length + Command_Begin_2.Length + Command_SetKey.Length + Command_End.Length + 1 + byteParaKey.Length + 1 + byteParaValue.Length;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];

            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_SetKey, 0, byteCommand, offset, Command_SetKey.Length);
            offset += Command_SetKey.Length;
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;

            byteCommand[offset] = byteParaLevel;
            offset++;
            Array.Copy(byteParaKey, 0, byteCommand, offset, byteParaKey.Length);
            offset += byteParaKey.Length;
            // The length field is a single byte, so the cast keeps only the low 8 bits of the
            // value's length. A 300-byte value would be announced as 44 while all 300 bytes are
            // still copied.
            byteCommand[offset] = (byte)byteParaValue.Length;
            offset++;
            Array.Copy(byteParaValue, 0, byteCommand, offset, byteParaValue.Length);
            offset += byteParaValue.Length;

            return byteCommand;
        }

        /// <summary>
        /// Decodes a 3-byte reply to a key write: two bytes echoing the key, then one status byte.
        /// Checks run in order: length, then key, then status, and the first failure decides the
        /// result.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SetKeyStatus CheckSetKeyStatus(UInt16 intParaKey, byte[] byteResultData)
        {
            // A null reply and a reply of any other length, including 0, both give LengthError
            // before any byte is read.
            if ((byteResultData == null) || (byteResultData.Length != 3))
            {
                return SetKeyStatus.LengthError;
            }
            else
            {
                // Reads bytes 0 and 1 in host byte order, the same order GetCommand_SetKey used to
                // send the key, so key 0x0193 matches the reply bytes 93 01 on a little-endian
                // host.
                if (BitConverter.ToUInt16(byteResultData, 0) != intParaKey)
                {
                    return SetKeyStatus.KeyError;
                }
                else
                {
                    // Compares the status byte with the numeric value of each SetKeyStatus member
                    // and returns the first match, so any member whose value equals the byte can
                    // be returned.
                    foreach (SetKeyStatus status in Enum.GetValues(typeof(SetKeyStatus)))
                    {
                        if (byteResultData[2] == (int)status)
                        {
                            return status;
                        }
                    }
                    // Reached only when the status byte matches no SetKeyStatus value.
                    return SetKeyStatus.ValueError;
                }
            }
        }

        /// <summary>
        /// Short form for a reply that holds only the status byte, with no echoed key to compare.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static SetKeyStatus CheckSetKeyStatus(byte[] byteResultData)
        {
            // Any reply that is not exactly one byte, including null or empty, gives LengthError.
            if ((byteResultData == null) || (byteResultData.Length != 1))
            {
                return SetKeyStatus.LengthError;
            }
            else
            {
                // Same lookup as the three-byte overload, applied to byte 0.
                foreach (SetKeyStatus status in Enum.GetValues(typeof(SetKeyStatus)))
                {
                    if (byteResultData[0] == (int)status)
                    {
                        return status;
                    }
                }
                return SetKeyStatus.ValueError;
            }
        }

        /// <summary>
        /// Builds a read request for a named parameter: prefix, Command_GetVal, the key in double
        /// quotes as UTF-8, then CR LF. For "temp" the text part is "\"temp\"" followed by 0x0D
        /// 0x0A.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_GetVal(string strParamKey)
        {
            // As in GetCommand_Do, callers pass the bare name and the quotes are added here.
            byte[] byteParamKey = System.Text.Encoding.UTF8.GetBytes(string.Format("\"{0}\"", strParamKey));

            int arraryLength = Command_Begin_1.Length + Command_Begin_2.Length + Command_GetVal.Length + byteParamKey.Length + Command_End.Length;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];
            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_GetVal, 0, byteCommand, offset, Command_GetVal.Length);
            offset += Command_GetVal.Length;
            Array.Copy(byteParamKey, 0, byteCommand, offset, byteParamKey.Length);
            offset += byteParamKey.Length;
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;
            return byteCommand;
        }

        /// <summary>
        /// Builds a write request: prefix, Command_SetVal, then "key","value" in the caller's
        /// encoding, then CR LF. For key "ppl" and value "1" the middle part is "\"ppl\",\"1\"".
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static byte[] GetCommand_SetVal(Encoding encoding, string strParamKey, string strParamValue)
        {
            // Only this text part uses the encoding argument. The prefix, the verb (encoded as
            // UTF-8 in the static constructor) and the terminator stay fixed, so a multi-byte
            // encoding changes only this part's length. A null encoding throws here.
            byte[] byteParamKeyValue = encoding.GetBytes(string.Format("\"{0}\",\"{1}\"", strParamKey, strParamValue));

            int arraryLength = Command_Begin_1.Length + Command_Begin_2.Length + Command_SetVal.Length + byteParamKeyValue.Length + Command_End.Length;
            int offset = 0;
            byte[] byteCommand = new byte[arraryLength];
            Array.Copy(Command_Begin_1, 0, byteCommand, offset, Command_Begin_1.Length);
            offset += Command_Begin_1.Length;
            Array.Copy(Command_Begin_2, 0, byteCommand, offset, Command_Begin_2.Length);
            offset += Command_Begin_2.Length;
            Array.Copy(Command_SetVal, 0, byteCommand, offset, Command_SetVal.Length);
            offset += Command_SetVal.Length;
            Array.Copy(byteParamKeyValue, 0, byteCommand, offset, byteParamKeyValue.Length);
            offset += byteParamKeyValue.Length;
            Array.Copy(Command_End, 0, byteCommand, offset, Command_End.Length);
            offset += Command_End.Length;
            return byteCommand;
        }
    }
}
