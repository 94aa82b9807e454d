/* Shared state of the stand-ins in libATBLLIB.so: the board (board.cpp) and the keyboard with
   the Windows HID stack (keyboard.cpp) are one device, so they meet here. */
#ifndef STUBS_H
#define STUBS_H

/* Nonzero while the board's bootloader is in USB DFU mode: it is then listed by
   ATBL_GetATDeviceList and the keyboard is off HID. */
int stub_board_in_dfu(void);
/* Set by the keyboard's EnterDFU (1); ATBL_GO after a download sets it back to 0. */
void stub_board_set_dfu(int on);

#endif
