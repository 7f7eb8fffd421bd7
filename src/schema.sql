-- 플레이어 데이터 스키마 (gamedb) 와 엑셀 데이터 스키마 (excel). 다시 실행해도 안전하다.
CREATE SCHEMA IF NOT EXISTS gamedb AUTHORIZATION manager;
CREATE SCHEMA IF NOT EXISTS excel AUTHORIZATION manager;

CREATE TABLE IF NOT EXISTS gamedb."user" (
    id BIGSERIAL PRIMARY KEY,
    uuid VARCHAR(64) NOT NULL UNIQUE,
    mail VARCHAR(255) UNIQUE,
    nickname VARCHAR(32) NOT NULL,
    gold BIGINT NOT NULL DEFAULT 0,
    free_cash BIGINT NOT NULL DEFAULT 0,
    pay_cash BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS gamedb.dynamic_data (
    id INT PRIMARY KEY,
    name VARCHAR(64) NOT NULL UNIQUE,
    value TEXT NOT NULL
);

CREATE TABLE IF NOT EXISTS gamedb.deck_info (
    id BIGSERIAL PRIMARY KEY,
    user_id BIGINT NOT NULL REFERENCES gamedb."user"(id),
    deck_type INT NOT NULL,
    deck_unit0_id BIGINT NOT NULL DEFAULT 0,
    deck_unit1_id BIGINT NOT NULL DEFAULT 0,
    deck_unit2_id BIGINT NOT NULL DEFAULT 0,
    deck_unit3_id BIGINT NOT NULL DEFAULT 0,
    deck_unit4_id BIGINT NOT NULL DEFAULT 0,
    deck_unit5_id BIGINT NOT NULL DEFAULT 0,
    deck_unit6_id BIGINT NOT NULL DEFAULT 0,
    deck_unit7_id BIGINT NOT NULL DEFAULT 0,
    deck_unit8_id BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS gamedb.deck_unit_info (
    id BIGSERIAL PRIMARY KEY,
    user_id BIGINT NOT NULL REFERENCES gamedb."user"(id),
    unit_data_id BIGINT NOT NULL,
    equip0_id BIGINT NOT NULL DEFAULT 0,
    equip1_id BIGINT NOT NULL DEFAULT 0,
    equip2_id BIGINT NOT NULL DEFAULT 0,
    equip3_id BIGINT NOT NULL DEFAULT 0,
    equip4_id BIGINT NOT NULL DEFAULT 0,
    equip5_id BIGINT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS gamedb.equipment (
    id BIGSERIAL PRIMARY KEY,
    user_id BIGINT NOT NULL REFERENCES gamedb."user"(id),
    equipment_data_id BIGINT NOT NULL,
    equip_unit BIGINT NOT NULL DEFAULT 0,
    rand_stats INT NOT NULL DEFAULT 0
);

CREATE TABLE IF NOT EXISTS gamedb.consumable_item (
    id BIGSERIAL PRIMARY KEY,
    user_id BIGINT NOT NULL REFERENCES gamedb."user"(id),
    consumable_item_data_id BIGINT NOT NULL,
    count INT NOT NULL
);

CREATE TABLE IF NOT EXISTS gamedb.etc_item (
    id BIGSERIAL PRIMARY KEY,
    user_id BIGINT NOT NULL REFERENCES gamedb."user"(id),
    etc_item_data_id BIGINT NOT NULL,
    count INT NOT NULL
);

-- version 은 1번 행이어야 한다 (AbstractGit.Push 가 1번 행을 갱신한다)
INSERT INTO gamedb.dynamic_data (id, name, value) VALUES
    (1, 'version', ''),
    (2, 'defaultNick', 'Guest'),
    (3, 'nicknameCash', '100'),
    (4, 'test1', 'test value 1'),
    (5, 'test2', 'test value 2')
ON CONFLICT (id) DO NOTHING;
