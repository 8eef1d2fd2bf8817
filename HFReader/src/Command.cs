/*
 * Holds the one-byte command codes that HFReaderAPI puts first in each request payload. The reader
 * echoes the same code as the first byte of its reply, and the driver compares against it to match
 * reply to request.
 */
namespace HFReader {
    class Command {
        public const byte SET_BAUDRATE = 0x15;
        public const byte SET_ANT_STATUS = 0x05;

        //信标灯状态设置
        public const byte SET_LED_STATUS = 0x6A;

        //寻卡
        public const byte SET_TYPE_A = 0x3a;
        public const byte INVENTORY = 0x46;

        //防冲突
        public const byte ANTICOLLISION = 0x47;

        //选卡
        public const byte SELECT = 0x48;

        //卡片验证
        public const byte AUTHORIZE = 0x4A;
        //读块数据
        public const byte READ = 0x4B;
        //写块数据
        public const byte WRITE = 0x4C;

        //钱包
        public const byte INIT_WALLET = 0x4D;
        public const byte READ_WALLET = 0x4E;
        public const byte INCREASE_WALLET = 0x50;
        public const byte DECREASE_WALLET = 0x4F;
        /// <summary>
        /// The two backup steps are separate commands, each sent with only a block number.
        /// </summary>
        public const byte BACKUP_STEP1 = 0x51;
        public const byte BACKUP_STEP2 = 0x52;


        //使卡进入休眠状态
        public const byte SLEEP = 0x29;

    }
}
